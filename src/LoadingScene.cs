/*
 * Loads the scene at build index 1. For as long as this object lives, it unloads unused assets
 * when the system reports low memory, and can optionally draw a red warning on screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour {

    public bool useLowMemoryNotification = false;
    private bool lowMemory = false;
    private GUIStyle lowMemoeryGuiStyle;

    void Start () {
        SceneManager.LoadScene(1);
    }

    public void Awake() {
        // Application.lowMemory is a static event, so the handler must be removed again in
        // OnDestroy.
        Application.lowMemory += OnLowMemory;
    }

    void OnDestroy() {
        Application.lowMemory -= OnLowMemory;
    }

    private void OnLowMemory() {
        Resources.UnloadUnusedAssets();
        if(useLowMemoryNotification) {
            lowMemory = true;
        }
    }

    private void OnGUI() {
        if(lowMemory) {
            // The style is built once, on the first frame that needs it.
            if(lowMemoeryGuiStyle == null) {
                lowMemoeryGuiStyle = new GUIStyle();
                lowMemoeryGuiStyle.fontSize = 100;
                lowMemoeryGuiStyle.normal.textColor = new Color(1.0f, 0.0f, 0.0f);
            }
            GUILayout.Label("Low memory.", lowMemoeryGuiStyle);
        }
    }
}
