/*
 * Fades the camera image out to black and back in, using a four-state machine.
 * StartFadeOutAnimation and StartFadeInAnimation reset the timer and store a callback. Update
 * moves the state on once the fade time has passed, then calls that callback. OnRenderImage draws
 * each frame through the FadeCamera shader, with a fade factor derived from the elapsed time.
 */
using UnityEngine;

public class IntroOutroCamera : MonoBehaviour {

    public delegate void AnimationFinishedDelegate();

    public enum CameraState {
        StateNormal,
        StateFadeOut,
        StateBlack,
        StateFadeIn
    }

    private CameraState currentState = CameraState.StateNormal;
    public float cameraFadeAnimationTime = 1.0f;
    /// <summary>
    /// Seconds since the last fade started; the value keeps growing in every state.
    /// </summary>
    private float animTime;
    private Material material;
    private int fadeFactorId;
    /// <summary>
    /// The callback is kept after it fires, and runs again only when another fade completes.
    /// </summary>
    private AnimationFinishedDelegate animationFinished;

    public void Start() {
        material = new Material(Shader.Find("FadeCamera"));
        fadeFactorId = Shader.PropertyToID("_FadeFactor");
    }

    public void SetAnimationFinishedDelegate(AnimationFinishedDelegate animFinish) {
        animationFinished = animFinish;
    }

    void Update() {
        animTime += Time.deltaTime;
        // Update runs before rendering, so once progress reaches 1 the state has already left the
        // fading states by the time the frame is drawn.
        if(currentState == CameraState.StateFadeIn || currentState == CameraState.StateFadeOut) {
            float progress = animTime / cameraFadeAnimationTime;
            if(progress >= 1.0f) {
                if(currentState == CameraState.StateFadeOut) {
                    currentState = CameraState.StateBlack;
                }else {
                    currentState = CameraState.StateNormal;
                }

                if(animationFinished != null) {
                    animationFinished();
                }
            }
        }
    }

    public void SetState(CameraState state) {
        // SetState leaves animTime and the stored callback unchanged.
        currentState = state;
    }

    public void StartFadeOutAnimation(AnimationFinishedDelegate animFinish) {
        animTime = 0f;
        currentState = CameraState.StateFadeOut;
        SetAnimationFinishedDelegate(animFinish);
    }

    public void StartFadeInAnimation(AnimationFinishedDelegate animFinish) {
        animTime = 0f;
        currentState = CameraState.StateFadeIn;
        SetAnimationFinishedDelegate(animFinish);
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination) {
        if (currentState == CameraState.StateFadeIn || currentState == CameraState.StateFadeOut || currentState == CameraState.StateBlack) {
            source.wrapMode = TextureWrapMode.Repeat;
            source.filterMode = FilterMode.Point;

            if (currentState == CameraState.StateFadeOut) {
                // With cameraFadeAnimationTime set to 1, at 0.25 s the factor is 0.25 when fading
                // out and 0.75 when fading in; StateBlack holds it at 1.
                material.SetFloat(fadeFactorId, animTime / cameraFadeAnimationTime);
            }else if (currentState == CameraState.StateFadeIn) {
                material.SetFloat(fadeFactorId, 1-(animTime / cameraFadeAnimationTime));
            }else if(currentState == CameraState.StateBlack) {
                material.SetFloat(fadeFactorId, 1f);
            }

            Graphics.Blit(source, destination, material, 0);
        }else {
            // In StateNormal the image is copied unchanged.
            Graphics.Blit(source, destination);
        }
    }
}
