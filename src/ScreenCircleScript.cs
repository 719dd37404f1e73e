/*
 * A full-screen camera effect that renders each frame through a material built from the "Circle"
 * shader. It feeds that material circle positions, a radius, the screen size, a light factor, an
 * overall effect factor and a fade factor. Update eases the light and effect factors toward public
 * desired values and advances a fade-out or fade-in timer, calling a stored delegate when the fade
 * ends. OnRenderImage then pushes all values to the material and blits. The component starts
 * disabled and turns itself off when the effect factor eases down to zero, so whatever starts the
 * effect must enable it.
 */
using UnityEngine;

public class ScreenCircleScript : MonoBehaviour
{

    public enum CameraState
    {
        StateNormal,
        StateFadeOut,
        StateBlack,
        StateFadeIn
    }

    private Material circleMaterial;

    /// <summary>
    /// Property IDs are resolved once in Awake so each frame sets values without string lookups.
    /// </summary>
    private int circlesCountShaderId;
    private int circlePositionsShaderId;
    private int drawLineShaderId;
    private int circleRadiousShaderId;
    private int circleEffectSizeShaderId;

    private int screenWidthShaderId;
    private int screenHeightShaderId;

    private int lightEffectFactorShaderId;
    private int wholeEffectFactorShaderId;

    public float lightChangeSpeed = 1.0f;
    public float effectChangeSpeed = 1.0f;

    public int circlesCount;
    /// <summary>
    /// The shader always receives all nine slots; circlesCount tells it how many are in use.
    /// </summary>
    private const int MAX_CIRCLE_POSITIONS = 9;
    public Vector4[] circlePositions;
    public bool drawLine;
    public float circleRadious;

    public float desiredLightFactor;
    private float lightFactor;

    public float desiredEffectFactor;
    private float effectFactor;


    private CameraState currentState;
    private float animTime;
    public float cameraFadeAnimationTime = 1;
    private int fadeFactorId;

    public delegate void AnimationFinishedDelegate();
    private AnimationFinishedDelegate animationFinished;

    void Awake()
    {
        circlePositions = new Vector4[MAX_CIRCLE_POSITIONS];

        circleMaterial = new Material(Shader.Find("Circle"));
        

        circlesCountShaderId = Shader.PropertyToID("_CirclesCount");
        circlePositionsShaderId = Shader.PropertyToID("_CirclePos");
        drawLineShaderId = Shader.PropertyToID("_DrawLine");
        circleRadiousShaderId = Shader.PropertyToID("_CircleRadious");
        circleEffectSizeShaderId = Shader.PropertyToID("_CircleEffectSize");
        screenWidthShaderId = Shader.PropertyToID("_ScreenWidth");
        screenHeightShaderId = Shader.PropertyToID("_ScreenHeight");
        lightEffectFactorShaderId = Shader.PropertyToID("_LightEffectFactor");
        wholeEffectFactorShaderId = Shader.PropertyToID("_WholeEffectFactor");
        fadeFactorId = Shader.PropertyToID("_FadeFactor");

        // Starts disabled, so neither Update nor OnRenderImage runs until something enables the
        // component.
        enabled = false;
    }

    public void SetAnimationFinishedDelegate(AnimationFinishedDelegate animFinish)
    {
        this.animationFinished = animFinish;
    }

    /// <summary>
    /// Replaces any previously stored callback; a null callback just skips the notification.
    /// </summary>
    public void StartFadeOutAnimation(AnimationFinishedDelegate animFinish)
    {
        animTime = 0;
        currentState = CameraState.StateFadeOut;
        SetAnimationFinishedDelegate(animFinish);
    }

    public void StartFadeInAnimation(AnimationFinishedDelegate animFinish)
    {
        animTime = 0;
        currentState = CameraState.StateFadeIn;
        SetAnimationFinishedDelegate(animFinish);
    }

    /// <summary>
    /// Sets the state without resetting the timer or calling the delegate; StateBlack holds a full
    /// fade.
    /// </summary>
    public void SetState(CameraState state)
    {
        currentState = state;
    }

    public float GetCurrentEffectFactor()
    {
        return effectFactor;
    }

    /// <summary>
    /// Only the current value changes and desiredEffectFactor is left as is, so Update eases the
    /// value back toward the target from the next frame.
    /// </summary>
    public void SetEffectFactorForPause(float effectFactor)
    {
        this.effectFactor = effectFactor;
    }

    void Update()
    {
        if (desiredLightFactor > lightFactor)
        {
            // Moves at lightChangeSpeed per second, so at speed 2 going from 0 to 1 takes 0.5 s,
            // with the last step clamped to the target.
            lightFactor += lightChangeSpeed * Time.deltaTime;
            if(lightFactor > desiredLightFactor)
            {
                lightFactor = desiredLightFactor;
            }
        }
        else if (desiredLightFactor < lightFactor)
        {
            lightFactor -= lightChangeSpeed * Time.deltaTime;
            if (lightFactor < desiredLightFactor)
            {
                lightFactor = desiredLightFactor;
            }
        }


        if (desiredEffectFactor > effectFactor)
        {
            effectFactor += effectChangeSpeed * Time.deltaTime;
            if (effectFactor > desiredEffectFactor)
            {
                effectFactor = desiredEffectFactor;
            }
        }
        else if (desiredEffectFactor < effectFactor)
        {
            effectFactor -= effectChangeSpeed * Time.deltaTime;
            if (effectFactor <= desiredEffectFactor)
            {
                effectFactor = desiredEffectFactor;
                // Reaching zero on the way down is the only place the component disables itself.
                if(effectFactor == 0)
                {
                    enabled = false;
                }
            }
        }

        animTime += Time.deltaTime;

        if (currentState == CameraState.StateFadeIn || currentState == CameraState.StateFadeOut)
        {
            float currentAnimProgress = animTime / cameraFadeAnimationTime;
            // On completion the state settles to black or normal before the delegate runs, which
            // leaves the fade states and so fires the delegate once per fade.
            if (currentAnimProgress >= 1)
            {
                if (currentState == CameraState.StateFadeOut)
                {
                    currentState = CameraState.StateBlack;
                }else
                {
                    currentState = CameraState.StateNormal;
                }

                if(animationFinished != null)
                {
                    animationFinished();
                }
            }
        }
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        source.filterMode = FilterMode.Point;

        circleMaterial.SetInt(circlesCountShaderId, circlesCount);
        circleMaterial.SetVectorArray(circlePositionsShaderId, circlePositions);
        circleMaterial.SetFloat(drawLineShaderId, drawLine ? 1.0f : 0.0f);
        circleMaterial.SetFloat(circleRadiousShaderId, circleRadious);
        // The effect ring size is a quarter of the radius; for example, a radius of 0.2 gives
        // 0.05.
        circleMaterial.SetFloat(circleEffectSizeShaderId, circleRadious * 0.25f);
        circleMaterial.SetFloat(screenWidthShaderId, Camera.main.pixelWidth);
        circleMaterial.SetFloat(screenHeightShaderId, Camera.main.pixelHeight);
        // Both factors pass through Utils.AcceleratedSlowDown before the shader sees them, so the
        // linear easing done in Update is reshaped at render time.
        circleMaterial.SetFloat(lightEffectFactorShaderId, Utils.AcceleratedSlowDown(lightFactor));
        circleMaterial.SetFloat(wholeEffectFactorShaderId, Utils.AcceleratedSlowDown(effectFactor));
        
        // The fade factor runs from 0 to 1 during a fade-out and from 1 to 0 during a fade-in;
        // with cameraFadeAnimationTime 1, a fade-in 0.25 s along gives 0.75.
        if(currentState == CameraState.StateFadeOut)
        {
            circleMaterial.SetFloat(fadeFactorId, animTime / cameraFadeAnimationTime);
        }else if(currentState == CameraState.StateFadeIn)
        {
            circleMaterial.SetFloat(fadeFactorId, 1 - animTime / cameraFadeAnimationTime);
        }else if(currentState == CameraState.StateBlack)
        {
            circleMaterial.SetFloat(fadeFactorId, 1);
        }else
        {
            circleMaterial.SetFloat(fadeFactorId, 0);
        }

        Graphics.Blit(source, destination, circleMaterial, 0);
    }
}
