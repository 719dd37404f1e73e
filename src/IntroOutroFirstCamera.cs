/*
 * Keeps the horizontal view no wider than it is at 16:9 by narrowing the vertical field of view on
 * wider screens. It re-applies the correction whenever the field of view changes.
 */
using UnityEngine;

public class IntroOutroFirstCamera : MonoBehaviour {

    private float cinemaAspectMultiplier;

    private Camera camera;
    private float lastFov;

    public void Start() {
        camera = GetComponent<Camera>();
        // At 21:9 the multiplier is about 0.76 and turns 60 degrees into about 47.5; at 16:9 or
        // narrower it is clamped to 1, which leaves the angle as set.
        cinemaAspectMultiplier = (16.0f / 9.0f) / camera.aspect; if (cinemaAspectMultiplier > 1) cinemaAspectMultiplier = 1;
        SetAndCorrectFOV(camera.fieldOfView);
    }

    public void SetAndCorrectFOV(float fov) {
        float radfovY = Mathf.Deg2Rad * fov;
        float radfovVertical = 2.0f * Mathf.Atan(Mathf.Tan(radfovY * 0.5f) * cinemaAspectMultiplier);
        float fovVerticalInDegrees = Mathf.Rad2Deg * radfovVertical;
        camera.fieldOfView = fovVerticalInDegrees;
        lastFov = fovVerticalInDegrees;
    }

    public void LateUpdate() {
        // A changed value means something else set it, so it is corrected again; lastFov stops the
        // already corrected value from being processed a second time.
        if(camera.fieldOfView != lastFov) {
            SetAndCorrectFOV(camera.fieldOfView);
        }
    }
}
