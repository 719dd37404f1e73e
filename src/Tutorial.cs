/*
 * Runs a scripted tutorial overlay for the puzzle board. StartTutorial takes UI references from
 * the GameCanvas and picks a TutorialScript from `tutorials` by name. It passes itself to that
 * script, which then calls the helpers here to place highlight circles, curtains, the avatar,
 * spoken text, the moving hand and input locks. Board, toolbar and control code report player
 * actions through the message methods at the end, and each one forwards to the current script.
 * Update moves the hand and counts down callbacks queued by AddDelegate. TurnOff restores the
 * permissive Control flags and drops queued callbacks before every start or restart.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Random = System.Random;
using System.Linq;
using SmartLocalization;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Root of the overlay. TurnOff checks its active flag, together with isHiddenTutorial, to
	/// decide whether there is anything to undo.
	/// </summary>
	GameObject tutorialObject;
	/// <summary>
	/// Converts board cells into world positions for circles and the hand, and freezes or unfreezes
	/// board input.
	/// </summary>
	public Board board;
	public ToolbarScript toolbar;
	/// <summary>
	/// This field and the ones below it stay unset until StartTutorial runs, so no helper below may
	/// be used before that.
	/// </summary>
	ScreenCircleScript screenCircle;
	Animator avatar;
	Localization avatarText;
	GameObject hand;
	GameObject playButton;

	/// <summary>
	/// Every entry must be a TutorialScript, because StartTutorial casts each one while it searches
	/// by name.
	/// </summary>
	public List<MonoBehaviour> tutorials;
	/// <summary>
	/// Null while no tutorial runs. All message methods forward only while it is set.
	/// </summary>
	TutorialScript currentTutorialScript;

	// store initial avatar position as it overrides from animation
	Vector3 avatarOriginalPosition;

	/// <summary>
	/// The two world-space endpoints of the hand animation, stored by SetHandAnimation and read
	/// every frame by Update.
	/// </summary>
	Vector2 startCirclePos;
	Vector2 endCirclePos;

	/// <summary>
	/// Position along the hand's path, kept in 0..1 and wrapped by Update.
	/// </summary>
	float handAnimPhase = 0;
	/// <summary>
	/// Phase units per second. For example, 0.5 makes one start-to-end pass of the hand take two
	/// seconds.
	/// </summary>
	public float circleSpeed;
	
	private bool handAnimation = false;
    /// <summary>
    /// Last visibility requested through SetAvatar, so that ShowTutorial can bring the avatar back
    /// after HideTutorial.
    /// </summary>
    private bool avatarIsVisible;

    public delegate void NoneParamFunctionDelegate();
	/// <summary>
	/// Parallel to timeToCall: index n of both lists describes one pending callback and its
	/// remaining delay in seconds. Both lists must be added to and removed from together.
	/// </summary>
	List<NoneParamFunctionDelegate> delegates = new List<NoneParamFunctionDelegate>();
	List<float> timeToCall = new List<float>();


    #region Public Interface

    /// <summary>
    /// Fetches the canvas references again on each call, then starts the first script whose GetName
    /// equals name. When no script matches, the running script and the overlay state are left as
    /// they were.
    /// </summary>
    public void StartTutorial(string name)
	{
		GameCanvas gameCanvas = GameObject.FindObjectOfType<GameCanvas>();
		this.screenCircle = GameObject.FindObjectOfType<ScreenCircleScript>();
		
		this.tutorialObject = gameCanvas.tutorialObject;
		this.avatar = gameCanvas.avatar;
		this.avatarText = gameCanvas.avatarText;
		this.hand = gameCanvas.hand;
		this.playButton = gameCanvas.playButton;
		
		gameCanvas.SetTutorial(this);

		avatarOriginalPosition = avatar.transform.localPosition;

		foreach (MonoBehaviour tutScr in tutorials)
		{
			TutorialScript tutorialScript = (TutorialScript)tutScr;

			if (tutorialScript.GetName() == name)
			{
				// Clears flags, callbacks, circles and the avatar left by any previous script
				// before the new one sets its first step.
				TurnOff();

				tutorialObject.SetActive(true);
				currentTutorialScript = tutorialScript;
				currentTutorialScript.StartTutorial(this);
				
				break;
			}
		}
    }

    /// <summary>
    /// Restarts the current script from its first step. TurnOff runs first so that callbacks queued
    /// by the old run never fire.
    /// </summary>
    public void ResetTutorial()
    {
        if (currentTutorialScript)
        {
            TurnOff();
            tutorialObject.SetActive(true);
            currentTutorialScript.StartTutorial(this);
        }
    }

	public void Update()
	{
		if (handAnimation)
		{
			handAnimPhase += circleSpeed * Time.deltaTime;

			// Wraps the phase back below 1. For example, 1.3 becomes 0.3, so the hand jumps back
			// to the start and repeats the stroke.
			if (handAnimPhase > 1)
				handAnimPhase -= Mathf.Floor(handAnimPhase);

			// Linear interpolation from startCirclePos to endCirclePos, e.g. phase 0.25 places the
			// hand a quarter of the way along.
			Vector2 handPos = endCirclePos * handAnimPhase + startCirclePos * (1 - handAnimPhase);

			// The path is in world space, so each frame's point is converted to a screen point
			// before it is given to the hand.
			hand.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, handPos);
		}

		// Countdowns are frozen while the tutorial is hidden, so delays resume where they stopped
		// after ShowTutorial.
		if (!isHiddenTutorial)
		{
			// n advances only when nothing fired, because RemoveAt shifts the next entry into slot
			// n. For example, delays [0.5, 2] with a frame of 0.6 fire the first callback, and the
			// second then drops to 1.4 in the same frame.
			for (int n = 0; n < delegates.Count; )
			{
				timeToCall[n] -= Time.deltaTime;

				if (timeToCall [n] <= 0)
				{
					// Removed before the call, which may clear both lists or queue the next callbacks.
					NoneParamFunctionDelegate functionToCall = delegates [n];
					delegates.RemoveAt (n);
					timeToCall.RemoveAt (n);

					functionToCall ();
				} else
					n++;
			}
		}
	}

	/// <summary>
	/// After this call the message methods fall back to their defaults: the void ones do nothing
	/// and the bool ones answer true.
	/// </summary>
	public void DestroyTutorial()
	{
		if (currentTutorialScript)
		{
			TurnOff();

			currentTutorialScript = null;
		}
	}

    /// <summary>
    /// Values saved by HideTutorial for ShowTutorial. A saved current factor of 0 means
    /// ShowTutorial leaves the circle untouched.
    /// </summary>
    float screenCircleDesiredEffectFactorAudioRestore = 0;
    float screenCircleEffectFactorAudioRestore = 0;
    /// <summary>
    /// While true, Update pauses the callbacks and TurnOff still runs even though tutorialObject is
    /// inactive.
    /// </summary>
    bool isHiddenTutorial = false;

    public void HideTutorial()
    {
        if (screenCircle)
        {
            // Saves both the target factor and the current factor, then zeroes both, so the effect
            // is not simply left to fade back in toward a nonzero target.
            screenCircleDesiredEffectFactorAudioRestore = screenCircle.desiredEffectFactor;
            screenCircleEffectFactorAudioRestore = screenCircle.GetCurrentEffectFactor();

            screenCircle.desiredEffectFactor = 0;
            screenCircle.SetEffectFactorForPause(0);
        }
        else
            screenCircleEffectFactorAudioRestore = 0;
        
		if (tutorialObject)
			tutorialObject.SetActive(false);

        isHiddenTutorial = true;
    }

	public void ShowTutorial()
	{
        isHiddenTutorial = false;

        if (tutorialObject)
			tutorialObject.SetActive(true);

        if (avatarIsVisible)
        {
            // Unlike SetAvatar, this sets "immediate" to true before "visible" when bringing the
            // avatar back.
            avatar.SetBool("immediate", true);
            avatar.SetBool("visible", true);
        }

        // Restores the saved current factor first and then the target, after re-enabling the
        // component.
        if (screenCircleEffectFactorAudioRestore > 0)
        {
            screenCircle.enabled = true;

            screenCircle.SetEffectFactorForPause(screenCircleEffectFactorAudioRestore);
            screenCircle.desiredEffectFactor = screenCircleDesiredEffectFactorAudioRestore;
        }
	}

	/// <summary>
	/// Resets every Control flag to permissive, unfreezes input and drops pending callbacks. It
	/// does nothing when tutorialObject is already inactive and not just hidden, so repeated calls
	/// are harmless.
	/// </summary>
	public void TurnOff()
	{
		if (!tutorialObject.activeSelf && !isHiddenTutorial)
			return;

		Control.allowDetonatorClicking = true;
		Control.allowToolbarClicking = true;
		Control.allowDragAndDrop = true;
		Control.allowRotation = true;
		Control.detonatorsRotatorsLocked = false;
		Control.detonatorsRotatorsDisabled = false;

		UnfreezeInput();

        isHiddenTutorial = false;

        delegates.Clear();
		timeToCall.Clear();

		// Undoes any SetAvatarPosition a script made, so the next script starts from the stored
		// position.
		avatar.transform.localPosition = avatarOriginalPosition;
		
		SetCircleOff();
		TurnOffCurtains();
		SetHandAnimationOff();
		// Scripts often hide the toolbar counters, so they are switched back on for normal play.
		TurnOnCounters();
        
        avatar.SetBool("visible", false);
        avatarIsVisible = false;

        // Hides the play button the same way SetPlayButton(false) does.
        var showHideScripts = playButton.GetComponentsInChildren<ShowHideUIWithScaleAnimation>();
		foreach (ShowHideUIWithScaleAnimation n in showHideScripts)
			n.Hide();
		
		hand.SetActive(false);
		// Once this is inactive and isHiddenTutorial is false, later TurnOff calls return at the
		// guard at the top.
		tutorialObject.SetActive(false);
	}

	#endregion
	
	#region Circle

    // pos are World space coordinates of the board pieces, not screen space!
	public void SetCircleAndCurtainsAtGamePosition(Vector2[] pos, float lightFactor, bool drawHand)
	{
		// pos must hold at least one point, since pos[0] sets the radius and the hand, and no more
		// points than circlePositions can store.
		screenCircle.circlesCount = pos.Length;
		for (int n = 0; n < pos.Length; n++)
			screenCircle.circlePositions[n] = RectTransformUtility.WorldToScreenPoint(Camera.main, pos[n]);

		screenCircle.drawLine = false;

		// The radius is half a cell's diagonal. For example, a 3 by 4 cell gives 2.5 world units.
		// That distance is projected to the right of the first circle to get its size in screen
		// pixels, and every circle shares this radius.
		float distance = 0.5f * (float) Math.Sqrt (board.cellWidth * board.cellWidth + board.cellHeight * board.cellHeight);

		Vector2 screenPos = RectTransformUtility.WorldToScreenPoint (Camera.main, pos [0] + new Vector2 (distance, 0));
		screenCircle.circleRadious = screenPos.x - screenCircle.circlePositions[0].x;

		screenCircle.enabled = true;
		// A target effect factor of 1 turns the curtains on. TurnOffCurtains and SetCircleOff set
		// it back to 0.
		screenCircle.desiredEffectFactor = 1;

		screenCircle.desiredLightFactor = lightFactor;

		if (drawHand)
		{
			hand.SetActive(true);
			// The hand always marks the first position when there are several.
			hand.transform.position = RectTransformUtility.WorldToScreenPoint (Camera.main, pos[0]);
		}
		else
			hand.SetActive(false);
	}
    #endregion

    /// <summary>
    /// Also hides the play button, so a step that needs both must call SetPlayButton(true) after
    /// SetAvatar. "immediate" is cleared here, unlike in ShowTutorial.
    /// </summary>
    public void SetAvatar(bool enable)
    {
        SetPlayButton(false);
        avatar.SetBool("immediate", false);
        avatar.SetBool("visible", enable);

        avatarIsVisible = enable;
    }

	public void SetPlayButton(bool enable)
	{
		var showHideScripts = playButton.GetComponentsInChildren<ShowHideUIWithScaleAnimation>();
		if (enable)
		{
			foreach (ShowHideUIWithScaleAnimation n in showHideScripts)
				n.Show();
		}
		else
		{
			foreach (ShowHideUIWithScaleAnimation n in showHideScripts)
				n.Hide();
		}
	}

	public void SetCircleOnBoardCell(int x, int y, float lightFactor, bool drawHand)
	{
        // circle should be centered on a board piece, so circle position is the same as the piece position
		Vector2 boardPos = board.GetPiecePosition (x, y);

		SetCircleAndCurtainsAtGamePosition (new Vector2[]{ boardPos }, lightFactor, drawHand);
	}

	/// <summary>
	/// xy holds flat x,y pairs. For example, {1,2,3,4} highlights cells (1,2) and (3,4). A trailing
	/// odd value is dropped by the integer division.
	/// </summary>
	public void SetCircleOnBoardCells(int[] xy, float lightFactor, bool drawHand)
	{
		Vector2[] positions = new Vector2[xy.Length / 2];

		for (int n = 0; n < positions.Length; n++)
			positions [n] = board.GetPiecePosition (xy [n * 2], xy [n * 2 + 1]);

		SetCircleAndCurtainsAtGamePosition (positions, lightFactor, drawHand);
	}

	public void SetCircleOnToolbarElement(DetonatorType type, float lightFactor, bool drawHand)
	{
		// The Vector3 slot position loses its z when it is put into the Vector2 array.
		Vector3 pos = toolbar.GetSlotPosition (type);

		SetCircleAndCurtainsAtGamePosition (new Vector2[]{ pos }, lightFactor, drawHand);
	}

	public void SetCircleOnToolbarElements(DetonatorType[] types, float lightFactor, bool drawHand)
	{
		Vector2[] positions = new Vector2[types.Length];

		for (int i = 0; i < types.Length; i++)
			positions [i] = toolbar.GetSlotPosition (types [i]);
		
		SetCircleAndCurtainsAtGamePosition (positions, lightFactor, drawHand);
	}

	public void SetCircleOnToolbarElementCounter(DetonatorType type, float lightFactor, bool drawHand)
	{
		Vector3 pos = toolbar.GetSlotCounterPosition(type);

		SetCircleAndCurtainsAtGamePosition (new Vector2[]{ pos }, lightFactor, drawHand);
	}

	public void SetCircleOnArrowOnTheBoardCell(int x, int y, Directions direction, float lightFactor, bool drawHand)
	{
		Vector2 pos = board.GetCircleOnArrowOnTheBoardCell(x, y, direction, true);

		SetCircleAndCurtainsAtGamePosition (new Vector2[]{ pos }, lightFactor, drawHand);
	}

	public Vector2 GetBoardCellPos(int x, int y)
	{
		return board.GetPiecePosition (x, y);
	}

	/// <summary>
	/// Returns null both for an empty cell and for a piece whose type is not Detonator.
	/// </summary>
	public DetonatorScript GetDetonatorFromCell(int x, int y)
	{
		BoardPiece piece = board.GetBoardPiece (0, x, y);
		if (piece && piece.GetBoardPieceType() == BoardPieceType.Detonator)
			return (DetonatorScript) piece;

		return null;
	}

	public Vector2 GetToolbarElementPos(DetonatorType type)
	{
		return toolbar.GetSlotPosition (type);
	}

	/// <summary>
	/// Resets the phase so the hand starts at startCirclePos, and circles both ends of the path.
	/// </summary>
	public void SetHandAnimation(Vector2 startCirclePos, Vector2 endCirclePos, float lightFactor)
	{
		handAnimation = true;
		handAnimPhase = 0;

		this.startCirclePos = startCirclePos;
		this.endCirclePos = endCirclePos;
		
		SetCircleAndCurtainsAtGamePosition (new Vector2[]{ startCirclePos, endCirclePos }, lightFactor, drawHand: true);

		// Set after the circle call, because SetCircleAndCurtainsAtGamePosition always sets
		// drawLine to false.
		screenCircle.drawLine = true;
	}

	/// <summary>
	/// Only stops the hand moving. The hand stays visible where it is until SetCircleOff,
	/// TurnOffCurtains or TurnOff hides it.
	/// </summary>
	public void SetHandAnimationOff()
	{
		handAnimation = false;
	}

	public void TurnOnCurtains()
	{
		// Turns the curtain effect on with its single circle at world point (-1000, -1000), light
		// 0 and no hand.
		SetCircleAndCurtainsAtGamePosition (new Vector2[]{ new Vector2(-1000, -1000) }, 0, false);
	}

	/// <summary>
	/// Has the same effect as SetCircleOff.
	/// </summary>
	public void TurnOffCurtains()
	{
		screenCircle.desiredEffectFactor = 0;
		hand.SetActive(false);
	}

	public void TurnOnCounters()
	{
		toolbar.TurnOnCounters();
	}

	public void TurnOffCounters()
	{
		toolbar.TurnOffCounters();
	}
	
	public void SetCircleLight(float factor)
	{
		screenCircle.desiredLightFactor = factor;
	}
	
	public void SetCircleOff()
	{
		screenCircle.desiredEffectFactor = 0;
		hand.SetActive(false);
	}
	
	/// <summary>
	/// text is a localization key, not display text. The same key is used to look up the avatar's
	/// string and to play the matching voice line.
	/// </summary>
	public void SetText(string text)
	{
        avatarText.key = text;
        avatarText.UpdateText (SmartLocalization.LanguageManager.Instance);

        Voice.PlayVoiceByTextKey(text, null);
	}

    /// <summary>
    /// With fromOrigin the values offset the stored start position; without it they replace the
    /// local position. For example, (0, 260, true) lifts the avatar 260 units above its start.
    /// </summary>
    public void SetAvatarPosition (float x, float y, bool fromOrigin)
	{
		if (fromOrigin)
			avatar.transform.localPosition = avatarOriginalPosition + new Vector3 (x, y, 0);
		else
			avatar.transform.localPosition = new Vector3 (x, y, 0);
	}

	/// <summary>
	/// Differs from FreezeInput only in the first argument given to the board and in leaving the
	/// toolbar alone.
	/// </summary>
	public void FreezeBoard()
	{
		board.FreezeLevel(false, false);
	}

	public void UnfreezeBoard()
	{
		board.UnfreezeLevel(false, false);
	}

	public void FreezeInput()
	{
		board.FreezeLevel (true, false);
		toolbar.Freeze (false);
	}

	public void UnfreezeInput()
	{
		board.UnfreezeLevel (true, false);
		toolbar.Unfreeze (false);
	}

	/// <summary>
	/// These setters change static Control flags. The values persist across levels until a script
	/// changes them or TurnOff resets them.
	/// </summary>
	public void AllowDetonatorClicking (bool allow)
	{
		Control.allowDetonatorClicking = allow;
	}

	public void AllowToolbarClicking(bool allow)
	{
		Control.allowToolbarClicking = allow;
	}

	public void AllowDragAndDrop(bool allow)
	{
		Control.allowDragAndDrop = allow;
	}
	
	public void AllowRotation(bool allow)
	{
		Control.allowRotation = allow;
	}

	public void SetEnableDetonatorRotators(bool enabled)
	{
		// Stored inverted: passing true clears detonatorsRotatorsDisabled.
		Control.detonatorsRotatorsDisabled = !enabled;
	}

	public void LockDetonatorRotators(bool locked)
	{
		Control.detonatorsRotatorsLocked = locked;
	}

	/// <summary>
	/// SetAvatar(false) also hides the play button before the board moves on.
	/// </summary>
	public void NextLevel()
	{
		SetAvatar(false);
		TurnOffCurtains();

		board.NextLevel();
    }

	/// <summary>
	/// The delay is in seconds and counts down only while the tutorial is not hidden. TurnOff drops
	/// anything queued, so a restart discards pending steps.
	/// </summary>
	public void AddDelegate(NoneParamFunctionDelegate functionToCall, float delay)
	{
		delegates.Add(functionToCall);
		timeToCall.Add(delay);
	}

	#region Messages from board, counters, levels, etc. from outside

	public void PlayButtonPressed()
	{
        // Stops the voice on every press, even when no script is running.
        FindObjectOfType<ApplicationModel>().StopVoice();

        if (currentTutorialScript != null)
			currentTutorialScript.PlayButtonPressed();
    }

    public void DetonatorOnBoardStartBlinking(DetonatorType type, int x, int y)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.DetonatorOnBoardStartBlinking(type, x, y);
	}

	public void DetonatorOnBoardStopBlinking(DetonatorType type, int x, int y)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.DetonatorOnBoardStopBlinking(type, x, y);
    }

	public void DetonatorInToolbarStartBlinking(DetonatorType type)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.DetonatorInToolbarStartBlinking(type);
	}

	public void DetonatorInToolbarStopBlinking(DetonatorType type)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.DetonatorInToolbarStopBlinking(type);
    }

	#region Control Messages
    public virtual void StartDraggingFromToolbar(DetonatorType type)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.StartDraggingFromToolbar(type);
	}

	public virtual void CancelDraggingFromToolbar(DetonatorType type)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.CancelDraggingFromToolbar(type);
	}

	/// <summary>
	/// Each bool message returns the script's answer to the caller. Without a script the answer is
	/// true, the same default as TutorialScript's base methods.
	/// </summary>
	public bool EmptyFieldClicked(int x, int y)
	{
		if (currentTutorialScript != null)
			return currentTutorialScript.EmptyFieldClicked(x, y);

		return true;
	}

	public bool DraggedFromToolbarToBoard(DetonatorType type, int x, int y)
	{
		if (currentTutorialScript != null)
			return currentTutorialScript.DraggedFromToolbarToBoard(type, x, y);

		return true;
	}

	public bool DetonatorEnterOnBoardField(int sourceX, int sourceY, DetonatorType type, Directions direction, int targetX, int targetY)
	{
		if (currentTutorialScript != null)
			return currentTutorialScript.DetonatorEnterOnBoardField(sourceX, sourceY, type, direction, targetX, targetY);

		return true;
	}

	public void FieldLightenUp(int x, int y)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.FieldLightenUp(x, y);
	}

	public void BoardFieldChanged(int x, int y, DetonatorScript detonator)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.BoardFieldChanged(x, y, detonator);
	}

	public bool Rotate(int x, int y, Directions direction)
	{
		if (currentTutorialScript != null)
			return currentTutorialScript.Rotate(x, y, direction);

		return true;
	}

	public void LevelComplete(bool withBonus)
	{
		if (currentTutorialScript != null)
			currentTutorialScript.LevelComplete(withBonus);
	}
	#endregion
	#endregion
}
