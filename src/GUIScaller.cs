/*
 * On small-screen devices, multiplies each target's local scale by scaleOnMobile and reapplies it
 * whenever the scale stops matching the last scaled value.
 */
using UnityEngine;

public class GUIScaller : MonoBehaviour {

	public RectTransform[] targets;
	public Vector3[] targetScales;

	private bool isSmallScreenDevice;

	public float scaleOnMobile = 1.0f;

	private void Start() {
		
		ApplicationModel appModel = FindObjectOfType<ApplicationModel>();
		isSmallScreenDevice = appModel.IsSmallScreenDevice();
		targetScales = new Vector3[targets.Length];
		if (isSmallScreenDevice)
		{
			UpdateScale(true);
		}
	}

	private void LateUpdate()
	{
		if (isSmallScreenDevice)
		{
			UpdateScale(false);
		}
	}

	
	private void UpdateScale(bool firstUpdate)
	{
		for (int i = 0; i< targets.Length; i++)
		{
			// targetScales starts as zero vectors, so the first pass scales the targets; with
			// scaleOnMobile 0.8, a scale of 1 becomes 0.8, and a later reset to 1 is scaled again.
			if (targets[i].transform.localScale != targetScales[i])
			{
				targets[i].transform.localScale *= scaleOnMobile;
				targetScales[i] = targets[i].transform.localScale;
			}
		}
	}
}
