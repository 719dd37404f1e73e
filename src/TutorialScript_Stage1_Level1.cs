/*
 * Eight-step tutorial built on the arrow detonator. It highlights the toolbar slot and then cell
 * (0,4), waits for a delayed explanation of the counter, animates a drag from the toolbar to cell
 * (0,2), asks for a Right rotation there, and finally offers the next level. GoToState applies
 * each step's settings on top of whatever earlier steps left, because it resets nothing itself.
 * Player events arriving through the overridden hooks, plus the play button, decide which step
 * comes next.
 */
using UnityEngine;

public class TutorialScript_Stage1_Level1 : TutorialScript
{
	enum States {STATE_1, STATE_2, STATE_3, STATE_4, STATE_5, STATE_6, STATE_7, STATE_8};
	States state;

	/// <summary>
	/// The state is recorded only after the step's settings are applied, so hooks triggered by
	/// those calls still see the previous state.
	/// </summary>
	void GoToState (States newState)
	{
		if (newState == States.STATE_1)
		{
			tutorial.UnfreezeInput ();
			tutorial.AllowDragAndDrop (false);
			tutorial.AllowRotation (false);
			tutorial.SetEnableDetonatorRotators (false);
			tutorial.TurnOffCounters ();
			tutorial.SetCircleOnToolbarElement (DetonatorType.ArrowDetonator, 1, drawHand: true);
			tutorial.SetCircleLight (1);
		
			tutorial.SetAvatar (true);
			tutorial.SetAvatarPosition (0, 260, true);
			tutorial.SetText ("TUTORIAL_S1_L1_02");
			tutorial.SetPlayButton (false);
        }
		else if (newState == States.STATE_2)
		{
			tutorial.SetCircleOnBoardCell (0, 4, 1, true);
			tutorial.SetText ("TUTORIAL_S1_L1_03");
			tutorial.AllowDetonatorClicking (false);
        }
		else if (newState == States.STATE_3)
		{
			// The callback is queued before the overlay is hidden. State3 then redraws it 1.5
			// seconds later while the state stays STATE_3.
			tutorial.AddDelegate (State3, 1.5f);

			tutorial.TurnOffCurtains ();
			tutorial.FreezeInput ();
			tutorial.TurnOnCounters ();
			tutorial.SetAvatar (false);
		}
		else if (newState == States.STATE_4)
		{
			tutorial.UnfreezeInput ();
			tutorial.FreezeBoard ();
			tutorial.TurnOnCurtains ();
			tutorial.AllowDetonatorClicking (false);
			tutorial.AllowToolbarClicking(false);
			tutorial.SetEnableDetonatorRotators (true);
			tutorial.LockDetonatorRotators (true);
		
			tutorial.SetAvatar (true);
			tutorial.TurnOffCounters ();
			tutorial.AllowDragAndDrop (true);
			tutorial.SetText ("TUTORIAL_S1_L2_01");
		
			// The hand shows the drag from the arrow detonator's toolbar slot to cell (0,2).
			tutorial.SetHandAnimation (tutorial.GetToolbarElementPos (DetonatorType.ArrowDetonator), tutorial.GetBoardCellPos (0, 2), 1);
		}
		else if (newState == States.STATE_5)
		{
			tutorial.FreezeInput ();
			tutorial.SetText ("Z_text_010");
			tutorial.SetPlayButton (true);
		}
		else if (newState == States.STATE_6)
		{
			tutorial.UnfreezeInput ();
			tutorial.SetPlayButton (false);
			tutorial.TurnOnCurtains ();
			tutorial.TurnOffCounters ();
			tutorial.AllowDragAndDrop (false);
            tutorial.AllowToolbarClicking(false);
			tutorial.SetHandAnimationOff ();
			tutorial.AllowDetonatorClicking (false);
			tutorial.SetText ("TUTORIAL_S1_L2_03");
			
			tutorial.SetCircleOnArrowOnTheBoardCell (0, 2, Directions.Right, 1, drawHand: true);
		}
		else if (newState == States.STATE_7)
		{
			tutorial.AllowDetonatorClicking(true);

			tutorial.SetCircleOff();
			tutorial.SetAvatar (false);
            tutorial.TurnOnCounters();
		}
        else if (newState == States.STATE_8)
        {
			tutorial.TurnOffCounters ();
			tutorial.SetAvatar (true);
			tutorial.SetPlayButton (true);
			tutorial.SetText ("TUTORIAL_S1_L2_04");
        }

		Debug.Log("Tutorial. New State = " + newState);
		state = newState;
	}

	/// <summary>
	/// Shows the play button whose press moves STATE_3 on to STATE_4.
	/// </summary>
	public void State3()
	{
		tutorial.TurnOnCurtains ();
		tutorial.SetAvatar (true);
		tutorial.SetPlayButton (true);
		tutorial.SetCircleOnToolbarElementCounter (DetonatorType.ArrowDetonator, 1, drawHand: false);
		tutorial.SetText ("TUTORIAL_S1_L3_01");
	}
	
	public override void StartTutorial (Tutorial tutorial)
	{
		this.tutorial = tutorial;
		GoToState (States.STATE_1);
	}

	public override void PlayButtonPressed ()
	{
		if (state == States.STATE_3)
		{
			GoToState (States.STATE_4);
		}
		else if (state == States.STATE_5)
		{
			GoToState (States.STATE_6);
		}
		else if (state == States.STATE_8)
		{
			tutorial.NextLevel ();
		}
	}
	
	/// <summary>
	/// Any toolbar detonator starting to blink advances the step; type is not checked.
	/// </summary>
	public override void DetonatorInToolbarStartBlinking (DetonatorType type)
	{
		if (state == States.STATE_1)
		{
			GoToState (States.STATE_2);
		}
	}
	
	public override bool EmptyFieldClicked (int x, int y)
	{
		// Only a click on (0,4) during STATE_2 is accepted and advances; every other click answers
		// false.
		if (x == 0 && y == 4 && state == States.STATE_2)
		{
			GoToState (States.STATE_3);
			return true;
		}
		
		return false;
	}
	
	public override bool DraggedFromToolbarToBoard (DetonatorType type, int x, int y)
	{
		if (state == States.STATE_4)
		{
			// A correct drop jumps straight to STATE_6. A wrong drop re-enters STATE_4, which
			// restarts its text and hand animation, and the drop is refused.
			if (x == 0 && y == 2)
			{
				GoToState (States.STATE_6);
				return true;
			}
			else
			{
				GoToState(TutorialScript_Stage1_Level1.States.STATE_4);
				return false;
			}
		}
		
		return false;
	}
	
	public override bool Rotate (int x, int y, Directions direction)
	{
		// Only a Right rotation of the arrow on (0,2) during STATE_6 is allowed.
		if (state == States.STATE_6 && direction == Directions.Right && x == 0 && y == 2)
		{
			GoToState (States.STATE_7);
			return true;
		}

		return false;
	}
	
	public override void LevelComplete (bool withBonus)
	{
		// Completion in any state moves to STATE_8, where pressing play calls NextLevel.
		GoToState(TutorialScript_Stage1_Level1.States.STATE_8);
	}
}
