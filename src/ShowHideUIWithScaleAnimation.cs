using UnityEngine;

/// <summary>
/// Grows a UI element from scale zero to the scale it had at Start (Show) and shrinks it back to
/// zero (Hide). It counts as visible until it is fully hidden.
/// </summary>
public class ShowHideUIWithScaleAnimation : MonoBehaviour
{
	public float animationTime = 0.25f;

	private Vector3 startScale;
	private bool started;
	// 0 is hidden, 1 is fully shown; elements start as they are placed.
	private float progress = 1f;
	// 1 while showing, -1 while hiding, 0 when still.
	private float direction = 0f;

	public virtual void Start()
	{
		// Show or Hide may come first, even on an object not yet awake, so the scale is read here
		// and only written from here on.
		startScale = transform.localScale;
		started = true;
		ApplyScale();
	}

	public virtual void Update()
	{
		if (direction == 0f)
		{
			return;
		}

		progress = Mathf.Clamp01(progress + direction * Time.deltaTime / animationTime);
		if (progress == 0f || progress == 1f)
		{
			direction = 0f;
		}
		ApplyScale();
	}

	private void ApplyScale()
	{
		if (started)
		{
			transform.localScale = startScale * progress;
		}
	}

	public void Show()
	{
		// A fully shown element grows again from zero.
		if (progress == 1f)
		{
			progress = 0f;
			ApplyScale();
		}
		direction = 1f;
	}

	public void Hide()
	{
		direction = -1f;
	}

	public bool IsVisible()
	{
		return progress > 0f;
	}
}
