using UnityEngine;

/// <summary>
/// The stage's view in level select. Changing to it blends from the menu's render texture to the
/// stage, and going back blends the other way; each calls its delegate once at its end.
/// </summary>
public class LevelSelectCamera : MonoBehaviour {

    public delegate void AnimationFinishedDelegate();

    public enum CameraState {
        StateNormal,
        StateChangingCamera,
        StageCameraChanged,
        StateBackCamera
    }

    private CameraState currentState = CameraState.StateNormal;
    public float changeAnimationTime = 1.0f;
    private float animTime;
    private Texture postProcessTexture;
    private Material material;
    private int blendFactorId;
    private AnimationFinishedDelegate animationFinished;

    public void Start() {
        material = new Material(Shader.Find("BlendCamera"));
        blendFactorId = Shader.PropertyToID("_BlendFactor");
    }

    public void On() {
        GetComponent<Camera>().enabled = true;
    }

    public void Off() {
        GetComponent<Camera>().enabled = false;
    }

    public void SetState(CameraState state) {
        currentState = state;
    }

    public void SetPostProcessTexture(Texture texture) {
        postProcessTexture = texture;
    }

    public void StartChangeCameraAnimation(AnimationFinishedDelegate animFinish) {
        animTime = 0f;
        currentState = CameraState.StateChangingCamera;
        animationFinished = animFinish;
    }

    public void StartBackCameraAnimation(AnimationFinishedDelegate animFinish) {
        animTime = 0f;
        currentState = CameraState.StateBackCamera;
        animationFinished = animFinish;
    }

    void Update() {
        animTime += Time.deltaTime;
        if ((currentState == CameraState.StateChangingCamera || currentState == CameraState.StateBackCamera) && animTime >= changeAnimationTime) {
            // The state leaves the animation before the callback, so it runs once.
            currentState = currentState == CameraState.StateChangingCamera ? CameraState.StageCameraChanged : CameraState.StateNormal;
            if (animationFinished != null) {
                animationFinished();
            }
        }
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination) {
        if (currentState == CameraState.StateChangingCamera || currentState == CameraState.StateBackCamera) {
            // The factor is the share of the menu's image: 1 to 0 when changing, 0 to 1 going back.
            float progress = Mathf.Clamp01(animTime / changeAnimationTime);
            material.SetTexture("_MenuTex", postProcessTexture);
            material.SetFloat(blendFactorId, currentState == CameraState.StateChangingCamera ? 1f - progress : progress);
            Graphics.Blit(source, destination, material, 0);
        } else {
            Graphics.Blit(source, destination);
        }
    }
}
