/*
 * Wraps the scene camera and keeps a background object and a skip-animation collider matched to
 * its view. SetBackground must run first: it stores the background and its original height.
 * SetSize then uses that height to rescale the background, and UpdateBackgroundPosition moves the
 * background under the camera.
 */
using UnityEngine;



public class GameCamera : MonoBehaviour
{
    private GameObject background;
    private float orginalBackgroundSize;

    public BoxCollider skipAnimationAreaCollider;

    public void SetBackground(GameObject background)
    {
        this.background = background;

        Renderer renderer = background.GetComponent<Renderer>();

        // Height in world units at whatever scale the background has when SetBackground runs.
        orginalBackgroundSize = renderer.bounds.size.y;
    }

    public void UpdateBackgroundPosition()
    {
        // Keeps the background's own z so its depth is unchanged.
        background.transform.position = new Vector3(transform.position.x, transform.position.y, background.transform.position.z);
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public float GetPixelWidth()
    {
        return GetComponent<Camera>().pixelWidth;
    }

    public float GetPixelHeight()
    {
        return GetComponent<Camera>().pixelHeight;
    }

    public float GetSize()
    {
        return GetComponent<Camera>().orthographicSize;
    }

    public void SetSize(float size)
    {
        Camera camera = GetComponent<Camera>();
        camera.orthographicSize = size;
        float currentCameraAspect = (float)camera.pixelWidth / (float)camera.pixelHeight;
        
        // An orthographic size is half the view height, so size 5 gives a view 10 units tall; with
        // an original height of 8 the scale is 1.25.
        float backgroundSize = size * 2;
        float backgroundScale = backgroundSize / orginalBackgroundSize;

        float orginalCameraAspect = 16f / 9f;
        // Screens wider than 16:9 get a factor below 1 that enlarges the background: aspect 2.0
        // gives 0.889, so scale 1.25 becomes about 1.41. Narrower screens are capped at 1 and keep
        // the height-based scale.
        float cameraAspectFactor = orginalCameraAspect / camera.aspect;
        if (cameraAspectFactor > 1)
        {
            cameraAspectFactor = 1;
        }

        background.transform.localScale = new Vector3(backgroundScale / cameraAspectFactor, backgroundScale / cameraAspectFactor, 1);
        // Covers the full view: size 5 at 16:9 gives a collider about 17.8 by 10.
        skipAnimationAreaCollider.size = new Vector3(2 * size * currentCameraAspect, 2 * size, 1);
    }
}
