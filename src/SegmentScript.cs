/*
 * Shows one stage segment as unlocked or locked based on player progress, toggling its images,
 * price and content; Start refreshes it once, and MenuCanvas calls UpdateState again after
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SegmentScript : MonoBehaviour
{
    public int stage = 0;
    public int segment = 0;

    public Image segmentOnImage;
    public Image segmentOffImage;
    public Image padlockImage;
    public GameObject priceObject;
    public Text textPrice;
    public GameObject[] content;

    private ApplicationModel applicationModel;

    // Use this for initialization
    void Start ()
    {
		applicationModel = FindObjectOfType<ApplicationModel>();
		UpdateState();
    }

	public void UpdateState()
	{
		// Looked up again here because MenuCanvas may call UpdateState before this Start has run.
		if (applicationModel == null)
		{
			applicationModel = FindObjectOfType<ApplicationModel>();
		}

		if (applicationModel.GetPlayerProgress().IsSegmentUnlocked(stage, segment))
		{
			segmentOnImage.gameObject.SetActive(true);
			segmentOffImage.gameObject.SetActive(false);
			padlockImage.gameObject.SetActive(false);
			priceObject.SetActive(false);

			foreach(GameObject go in content)
			{
				go.SetActive(true);
			}

			// An unlocked segment's button is disabled; only locked ones take clicks.
			GetComponent<Button>().interactable = false;
		}
		else
		{
			segmentOnImage.gameObject.SetActive(false);
			segmentOffImage.gameObject.SetActive(true);
			padlockImage.gameObject.SetActive(true);
			priceObject.SetActive(true);
			textPrice.text = applicationModel.GetSegmentKeyPrice(stage, segment).ToString();

			foreach (GameObject go in content)
			{
				go.SetActive(false);
			}

			GetComponent<Button>().interactable = true;
		}
	}
}
