using UnityEngine;

public class HideOnPlatformScript : MonoBehaviour {

    public HideOn hideOn = HideOn.PC;

    void Start () {
        // Deactivates the object when the running platform is the one hideOn names.
        gameObject.SetActive(hideOn != (Application.isMobilePlatform ? HideOn.Mobile : HideOn.PC));
    }

    public enum HideOn {
        PC,
        Mobile
    }
}
