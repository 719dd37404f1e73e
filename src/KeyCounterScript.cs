/*
 * Shows the player's collected key count with a scale animation, reading the count from
 * ApplicationModel each time it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyCounterScript : MonoBehaviour {

    public Text keyCountText;
    private ShowHideUIWithScaleAnimation showHideAnimation;

    public void Awake() {
        showHideAnimation = GetComponent<ShowHideUIWithScaleAnimation>();
    }

    public void UpdateText() {
        ApplicationModel applicationModel = FindObjectOfType<ApplicationModel>();
        keyCountText.text = applicationModel.GetPlayerProgress().GetKeysCount().ToString();
    }

    public void Show() {
        // The number is refreshed before the animation starts, so it is current when it appears.
        UpdateText();
        showHideAnimation.Show();
    }

    public void Hide() {
        showHideAnimation.Hide();
    }

}
