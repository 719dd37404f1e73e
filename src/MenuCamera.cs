using UnityEngine;

/// <summary>
/// The menu's camera. It zooms from the main menu view (Normal) towards the background for stage
/// select (Select) and back, fades to black before the intro or outro and back after it, and can
/// render into a texture for LevelSelectCamera. Each animation calls its delegate once at its end.
/// </summary>
public class MenuCamera : MonoBehaviour {

    public delegate void AnimationFinishedDelegate();

    public enum CameraState {
        StateNormal,
        StateZoomIn,
        StateSelect,
        StateZoomOut,
        StateFadeOut,
        StateBlack,
        StateFadeIn
    }

    private CameraState currentState = CameraState.StateNormal;
    public float zoomAnimationTime = 1.0f;
    public float cameraFadeAnimationTime = 1.0f;
    // The part of the way from the normal position to the background that the Select view covers.
    public float selectZoom = 0.5f;
    private float animTime;
    // 0 in the Normal view, 1 in the Select view; a fade keeps it.
    private float zoom;
    private Vector3 normalPosition;
    private MenuBackgroundScript background;
    private RenderTexture renderTexture;
    private Material material;
    private int fadeFactorId;
    private AnimationFinishedDelegate animationFinished;

    public void Init(MenuBackgroundScript background) {
        this.background = background;
        normalPosition = transform.position;
    }

    public void Start() {
        material = new Material(Shader.Find("FadeCamera"));
        fadeFactorId = Shader.PropertyToID("_FadeFactor");
    }

    public void On() {
        GetComponent<Camera>().enabled = true;
    }

    public void Off() {
        GetComponent<Camera>().enabled = false;
    }

    public void SetAnimationFinishedDelegate(AnimationFinishedDelegate animFinish) {
        animationFinished = animFinish;
    }

    public AnimationFinishedDelegate GetAnimationFinishedDelegate() {
        return animationFinished;
    }

    private void SetZoom(float value) {
        zoom = value;
        transform.position = Vector3.Lerp(normalPosition, background.transform.position, selectZoom * zoom);
    }

    void Update() {
        animTime += Time.deltaTime;
        if (currentState == CameraState.StateZoomIn || currentState == CameraState.StateZoomOut) {
            float progress = Mathf.Clamp01(animTime / zoomAnimationTime);
            SetZoom(currentState == CameraState.StateZoomIn ? progress : 1f - progress);
            if (progress >= 1f) {
                // As in IntroOutroCamera, the state leaves the animation before the callback, so
                // the callback runs once and may start the next animation.
                currentState = currentState == CameraState.StateZoomIn ? CameraState.StateSelect : CameraState.StateNormal;
                if (animationFinished != null) {
                    animationFinished();
                }
            }
        } else if (currentState == CameraState.StateFadeOut || currentState == CameraState.StateFadeIn) {
            if (animTime >= cameraFadeAnimationTime) {
                if (currentState == CameraState.StateFadeOut) {
                    currentState = CameraState.StateBlack;
                } else {
                    // A fade in ends in the view the camera was set to.
                    currentState = zoom == 1f ? CameraState.StateSelect : CameraState.StateNormal;
                }
                if (animationFinished != null) {
                    animationFinished();
                }
            }
        }
    }

    /// <summary>
    /// Normal and Select also move the camera to that view.
    /// </summary>
    public void SetState(CameraState state) {
        currentState = state;
        if (state == CameraState.StateNormal) {
            SetZoom(0f);
        } else if (state == CameraState.StateSelect) {
            SetZoom(1f);
        }
    }

    public void StartZoomInAnimation(AnimationFinishedDelegate animFinish) {
        StartAnimation(CameraState.StateZoomIn, animFinish);
    }

    public void StartZoomOutAnimation(AnimationFinishedDelegate animFinish) {
        StartAnimation(CameraState.StateZoomOut, animFinish);
    }

    public void StartFadeOutAnimation(AnimationFinishedDelegate animFinish) {
        StartAnimation(CameraState.StateFadeOut, animFinish);
    }

    public void StartFadeInAnimation(AnimationFinishedDelegate animFinish) {
        StartAnimation(CameraState.StateFadeIn, animFinish);
    }

    private void StartAnimation(CameraState state, AnimationFinishedDelegate animFinish) {
        animTime = 0f;
        currentState = state;
        SetAnimationFinishedDelegate(animFinish);
    }

    public void StartRenderToTexture() {
        renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        GetComponent<Camera>().targetTexture = renderTexture;
    }

    public void FinishRenderToTexture() {
        GetComponent<Camera>().targetTexture = null;
        Destroy(renderTexture);
        renderTexture = null;
    }

    public RenderTexture GetRenderTexture() {
        return renderTexture;
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination) {
        if (currentState == CameraState.StateFadeOut || currentState == CameraState.StateBlack || currentState == CameraState.StateFadeIn) {
            float fade = 1f;
            if (currentState == CameraState.StateFadeOut) {
                fade = animTime / cameraFadeAnimationTime;
            } else if (currentState == CameraState.StateFadeIn) {
                fade = 1f - animTime / cameraFadeAnimationTime;
            }
            material.SetFloat(fadeFactorId, fade);
            Graphics.Blit(source, destination, material, 0);
        } else {
            Graphics.Blit(source, destination);
        }
    }
}
