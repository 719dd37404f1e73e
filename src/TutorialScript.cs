/*
 * Base class for one scripted tutorial. Only StartTutorial and LevelComplete must be written.
 * Every other hook does nothing or returns true, so a subclass overrides just the player events
 * its steps react to, and Tutorial forwards those events to the active script.
 */
using UnityEngine;

public abstract class TutorialScript : MonoBehaviour
{
	/// <summary>
	/// Compared with the name passed to Tutorial.StartTutorial to choose this script.
	/// </summary>
	public string scriptName;

	/// <summary>
	/// Subclasses must set this in StartTutorial, since every step calls back through it.
	/// </summary>
	protected Tutorial tutorial;

	public abstract void StartTutorial (Tutorial tutorial);

	public string GetName()
	{
		return scriptName;
	}
	
	public virtual void PlayButtonPressed()
	{
	}
	
	public virtual void DetonatorInToolbarStartBlinking(DetonatorType type)
	{
	}

	public virtual void DetonatorOnBoardStartBlinking(DetonatorType type, int x, int y)
	{
	}

	public virtual void DetonatorInToolbarStopBlinking(DetonatorType type)
	{
	}
	
	public virtual void DetonatorOnBoardStopBlinking(DetonatorType type, int x, int y)
	{
	}
	
	public virtual void StartDraggingFromToolbar(DetonatorType type)
	{
	}
	
	public virtual void CancelDraggingFromToolbar(DetonatorType type)
	{
    }

	/// <summary>
	/// The bool hooks answer true by default, the same default Tutorial uses when no script is
	/// running.
	/// </summary>
	public virtual bool DraggedFromToolbarToBoard(DetonatorType type, int x, int y)
	{
		return true;
	}
	
	public virtual bool EmptyFieldClicked(int x, int y)
	{
		return true;
	}

	public virtual bool DetonatorEnterOnBoardField(int sourceX, int sourceY, DetonatorType type, Directions direction, int targetX, int targetY)
	{
		return true;
	}

	public virtual void FieldLightenUp(int x, int y)
	{
	}

	public virtual void BoardFieldChanged(int x, int y, DetonatorScript detonator)
	{
	}

	public virtual bool Rotate(int x, int y, Directions direction)
	{
		return true;
	}
	
	public abstract void LevelComplete (bool withBonus);
}
