/*
 * A clickable rotation handle belonging to a DetonatorScript: a mouse press passes its configured
 * direction to the parent's RotateAndDeselect, while Show, Hide and SetVisibility toggle and tint
 * its GameObject.
 */
using UnityEngine;

public class DetonatorRotatorScript : MonoBehaviour {

    public Directions direction;

    /// <summary>
    /// Tracks what Show and Hide last did and starts false whatever the object's initial active
    /// state, so Hide has no effect until Show has run once.
    /// </summary>
    private bool isActive;

    public DetonatorScript parent;

	// Use this for initialization
	void Start () {
		
	}

    private void OnMouseDown()
    {
        parent.RotateAndDeselect(direction);
    }

    public void Show()
    {
        if (!isActive)
        {
            gameObject.SetActive(true);
            isActive = true;
        }
    }

    public void Hide()
    {
        if (isActive)
        {
            gameObject.SetActive(false);
            isActive = false;


        }
    }

    public void SetVisibility(float visibility)
    {
        // Replaces the sprite tint with white at the given alpha; the renderer is looked up on
        // every call.
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        renderer.color = new Color(1, 1, 1, visibility);
    }
}
