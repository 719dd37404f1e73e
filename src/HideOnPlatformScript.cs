using UnityEngine;

public class HideOnPlatformScript : MonoBehaviour {

    public HideOn hideOn = HideOn.PC;

    void Start () {
        // Only HideOn.Mobile deactivates the object; the PC value keeps it active.
        gameObject.SetActive(!(hideOn == HideOn.Mobile));
    }

    public enum HideOn {
        PC,
        Mobile
    }
}
