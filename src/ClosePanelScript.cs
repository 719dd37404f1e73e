/*
 * Reacts to a finished close animation: when a Board is in the scene it closes that board's
 * invisible panels, otherwise a MenuCanvas, if one is found, is told its question closed.
 */
using UnityEngine;


public class ClosePanelScript : MonoBehaviour {

    

	public ClosePanelScript()
	{
	}

    public void OnCloseAnimationFinished()
    {
        Board board = FindObjectOfType<Board>();

        if(board != null)
        {
            board.CloseInvisiblePanels();
        }
        else
        {
            MenuCanvas  menuCanvas = FindObjectOfType<MenuCanvas>();
            if(menuCanvas != null)
            {
                menuCanvas.QuestionClosed();
            }
        }
    }
}
