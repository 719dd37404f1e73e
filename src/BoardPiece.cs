using UnityEngine;

/// <summary>
/// Says whether a piece sits in a board cell or in the toolbar. Only the board rule below forbids
/// stacking two pieces of the same type.
/// </summary>
public enum BoardPieceHolderType
{
    BOARD, TOOLBAR
};

/*
 * Specifies type of the board piece.
 * Unless otherwise noted, any given 
 * tile can't have two pieces of the same
 * type stacked. They must be separated
 * by an EmptyField. 
 * 
 * Multiple pieces of the same type in tooblar ARE possible.
 */
public enum BoardPieceType
{
    EmptyField, //no other piece can stand "on" this piece
    Hole, //if cels that have this piece are all empty at startup, and player manages to empty every other piece by the end of round, he wins
    Blocker, //one can't stand on this piece
    Gate, //after collecting enough keys it becomes EmptyField, but this is defined in another files
    StayAliver, //if piece is on the board it has to stay alive, otherwise lose
    Mine, //destroys everything around that is destructible (but not himself)
    Star,
    Detonator, //destroys first non-circle piece that has the same shape as itself in each direction

    /// <summary>
    /// Its value is the number of real piece types (8 here) only while it stays last, because the
    /// values run 0, 1, 2 and so on.
    /// </summary>
    BoardPieceTypeCount //should ALWAYS be last
};

/// <summary>
/// The base of every piece script. The Board sets posX, posY, parent and applicationModel when it
/// makes the piece, and lighten with its delay each time it recomputes the light.
/// </summary>
public abstract class BoardPiece : MonoBehaviour
{
    public bool lighten;
    public float lightenAnimationDelayTimeLeft;
    public bool isStrikeAnimation;
    public Board parent;
    public int posX, posY;
    public bool freezed;
    public ApplicationModel applicationModel;

    public abstract BoardPieceType GetBoardPieceType();

    public virtual bool IsLighten()
    {
        return lighten;
    }

    public virtual bool IsAnimationWaiting()
    {
        return lightenAnimationDelayTimeLeft > 0;
    }

    public virtual void UpdateAnimationState()
    {
    }

    public virtual void Update()
    {
        if (lightenAnimationDelayTimeLeft > 0)
        {
            lightenAnimationDelayTimeLeft -= Time.deltaTime;
        }

        UpdateAnimationState();
    }
}
