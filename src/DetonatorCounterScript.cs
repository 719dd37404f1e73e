/*
 * Shows a number on either a UI Text and Image pair or a TextMesh and SpriteRenderer pair, and
 * fades the whole counter between full opacity and configured faded alphas. SetValue and
 * SetVisible decide whether to fade out or in. The private Start methods only pick a state and
 * reset the timer. Update advances the timer and writes the blended alpha each frame until the
 * state settles in StateNormal or StageInvicible. A counter fades out when its value drops to zero
 * or below, or when it is hidden while positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetonatorCounterScript : MonoBehaviour {

    /// <summary>
    /// Two resting states (StateNormal fully opaque, StageInvicible at the faded alphas) and two
    /// animating states that move between them.
    /// </summary>
    public enum CounterState
    {
        StateNormal,
        StageDisappearing,
        StageInvicible,
        StageShowing
    }

    private CounterState currentState = CounterState.StateNormal;

    /// <summary>
    /// Captured once in Start; only their RGB is reused, since alpha is always replaced by the
    /// animated value.
    /// </summary>
    private Color defaultImageColor;
    private Color defaultTextColor;

    public Text text;
    public Image image;
	public TextMesh textMesh;

	public SpriteRenderer backgroundSprite;

    private int value;
    /// <summary>
    /// Alpha targets for the faded state; the fully shown state always uses alpha 1.
    /// </summary>
    public float imageDisappearAlpha;
    public float textDisappearAlpha;
    public float animTime;
    private float currentAnimTime;

    /// <summary>
    /// Starts true; while false, SetValue updates the number without starting any fade.
    /// </summary>
    private bool visible = true;


	// Use this for initialization
	void Start () {
        // An assigned UI Image wins, otherwise backgroundSprite must be assigned; the same pattern
        // of text versus textMesh repeats throughout.
        if (image)
        {
            defaultImageColor = image.color;
        }
		else
		{
			defaultImageColor = backgroundSprite.color;
		}


        if (text)
        {
            defaultTextColor = text.color;
        }
		else
		{
			defaultTextColor = textMesh.color;
		}


		if(textMesh)
		{
			// Puts the TextMesh renderer on the "Counters" sorting layer at order 0 so it sorts
			// within that layer alongside sprites.
			Renderer renderer = textMesh.GetComponent<Renderer>();
			renderer.sortingLayerName = "Counters";
			renderer.sortingOrder = 0;
		}
    }
	
	// Update is called once per frame
	void Update () {

        // The timer runs in every state; only the two animating states read it, and starting an
        // animation resets it to zero.
        currentAnimTime += Time.deltaTime;


        if (currentState == CounterState.StageDisappearing ||
            currentState == CounterState.StageShowing)
        {
            // Progress is clamped at 1 and then eased through Utils.AcceleratedSlowDown before
            // blending.
            float currentAnimProgress = currentAnimTime / animTime;
            if (currentAnimProgress >= 1)
            {
                currentAnimProgress = 1;
            }
            currentAnimProgress = Utils.AcceleratedSlowDown(currentAnimProgress);

            float currentImageAlpha;
            float currentTextAlpha;

            if (currentState == CounterState.StageDisappearing)
            {
                // Linear mix from 1 toward the faded alpha: with imageDisappearAlpha 0.3 and eased
                // progress 0.5, the image alpha is 0.5 * 0.3 + 0.5 = 0.65.
                currentImageAlpha = currentAnimProgress * imageDisappearAlpha + (1 - currentAnimProgress);
                currentTextAlpha = currentAnimProgress * textDisappearAlpha + (1 - currentAnimProgress);
            }
            else
            {
                // Mirror of the fade-out mix, running from the faded alpha up to 1.
                currentImageAlpha = (1 - currentAnimProgress) * imageDisappearAlpha + currentAnimProgress;
                currentTextAlpha = (1 - currentAnimProgress) * textDisappearAlpha + currentAnimProgress;
            }

            if (image)
            {
                image.color = new Color(defaultImageColor.r, defaultImageColor.g, defaultImageColor.b, currentImageAlpha);
            }
			else
			{
				backgroundSprite.color = new Color(defaultImageColor.r, defaultImageColor.g, defaultImageColor.b, currentImageAlpha);
			}


			if (text)
			{
				text.color = new Color(defaultTextColor.r, defaultTextColor.g, defaultTextColor.b, currentTextAlpha);
			}
			else
			{
				textMesh.color = new Color(defaultTextColor.r, defaultTextColor.g, defaultTextColor.b, currentTextAlpha);
			}


            // Once eased progress reaches 1 the counter settles, so later frames stop rewriting
            // colors.
            if (currentAnimProgress >= 1)
            {
                if(currentState == CounterState.StageDisappearing)
                {
                    currentState = CounterState.StageInvicible;
                }
                else
                {
                    currentState = CounterState.StateNormal;
                }
            }
        }
    }

    public void SetValue(int value)
    {
        this.value = value;

        if (text)
        {
            text.text = "" + value;
        }
		else
		{
			textMesh.text = "" + value;
		}

        // Non-positive values fade out and positive ones fade in; for example, going from 3 to 0
        // fades out, and going back to 1 fades in again.
        if (visible)
        {
            if (value <= 0)
            {
                StartDisappearingAnimation();
            }
            else
            {
                StartShowingAnimation();
            }
        }
    }

    public void SetVisible(bool visible)
    {
        this.visible = visible;
        // A counter at zero or below stays faded whatever the visibility, since only positive
        // values react here.
        if(value > 0)
        {
            if (visible)
            {
                StartShowingAnimation();
            }
            else
            {
                StartDisappearingAnimation();
            }
        }
    }

    private void StartDisappearingAnimation()
    {
        // Skipped when already fully faded; a fade-out already in progress restarts its timer.
        if(currentState != CounterState.StageInvicible)
        {
            currentAnimTime = 0;
            currentState = CounterState.StageDisappearing;
        }
    }

    private void StartShowingAnimation()
    {
        // Skipped when already fully shown; from any other state it restarts at progress 0, so
        // showing always begins at the faded alpha.
        if(currentState != CounterState.StateNormal)
        {
            currentAnimTime = 0;
            currentState = CounterState.StageShowing;
        }
    }
}
