/*
 * Four-step tutorial around the arrow detonator already on cell (4,1). It highlights the cell,
 * waits for that detonator to blink or for a play press, and then asks for a Left rotation. After
 * the level is complete it shows a closing message one second later and offers the next level.
 */
using UnityEngine;

public class TutorialScript_Stage1_Level2 : TutorialScript
{
	enum States {STATE_1, STATE_2, STATE_3, STATE_4};
	States state;

	/// <summary>
	/// Each branch builds on the settings left by the previous step. The new state is stored only
	/// after they are applied.
	/// </summary>
	void GoToState (States newState)
	{
		if (newState == States.STATE_1)
		{
			tutorial.AllowDragAndDrop (false);
			tutorial.AllowToolbarClicking (false);
			tutorial.TurnOnCurtains ();
			tutorial.TurnOffCounters ();
			tutorial.SetAvatar (true);
			tutorial.SetAvatarPosition (0, 260, fromOrigin: true);
			tutorial.SetPlayButton (false);
			
			tutorial.SetCircleOnBoardCell (4, 1, 1, drawHand: true);
			
			tutorial.SetText ("TUTORIAL_S1_L4_01");
        }
		else if (newState == States.STATE_2)
		{
			tutorial.SetEnableDetonatorRotators (true);
			
			tutorial.TurnOnCurtains ();
			tutorial.TurnOffCounters ();
			tutorial.AllowDragAndDrop (false);
			tutorial.AllowToolbarClicking (false);
			tutorial.SetHandAnimationOff ();

			tutorial.AllowDetonatorClicking (false);

			tutorial.SetText ("TUTORIAL_S1_L2_02");
			tutorial.SetCircleOnArrowOnTheBoardCell (4, 1, Directions.Left, 1, drawHand: true);
			tutorial.LockDetonatorRotators (true);
		}
		else if (newState == States.STATE_3)
		{
			// Only the curtains go off here. Input limits set in earlier steps stay in place until
			// TurnOff.
			tutorial.TurnOffCurtains ();	
		}
		else if (newState == States.STATE_4)
		{
			tutorial.FreezeInput ();
			tutorial.SetAvatar (false);
            // Queued after the avatar is hidden, so the closing message appears one second later.
            tutorial.AddDelegate(State4, 1);
        }

        Debug.Log("Tutorial. New State = " + newState);
		state = newState;
	}

	public void State4()
	{
		tutorial.SetAvatar(true);
		tutorial.SetPlayButton(true);
		tutorial.SetText("TUTORIAL_S1_L4_03");
		// Circles cell (2,1) without the hand while the final text is shown.
		tutorial.SetCircleOnBoardCell(2, 1, 1, false);
	}
	
	public override void StartTutorial (Tutorial tutorial)
	{
		this.tutorial = tutorial;
		GoToState (States.STATE_1);
	}

	public override void PlayButtonPressed ()
	{
		if (state == States.STATE_1)
		{
			GoToState (States.STATE_2);
		}
		else if(state == States.STATE_4)
		{
			tutorial.NextLevel();
		}
	}

	public override void LevelComplete (bool withBonus)
	{
		GoToState (States.STATE_4);
	}

	/// <summary>
	/// Only the detonator at (4,1) blinking during STATE_1 advances the step.
	/// </summary>
	public override void DetonatorOnBoardStartBlinking (DetonatorType type, int x, int y)
	{
		if (state == States.STATE_1 && x == 4 && y == 1)
		{
			GoToState (States.STATE_2);
		}
	}

	/// <summary>
	/// Answers false in every state.
	/// </summary>
	public override bool DetonatorEnterOnBoardField (int sourceX, int sourceY, DetonatorType type, Directions direction, int targetX, int targetY)
	{
		return false;
	}

	public override bool Rotate (int x, int y, Directions direction)
	{
		// Only a Left rotation at (4,1) during STATE_2 is allowed and advances the step.
		if (state == States.STATE_2 && direction == Directions.Left && x == 4 && y == 1)
		{
			GoToState (States.STATE_3);
			return true;
		}
		return false;
	}
}
