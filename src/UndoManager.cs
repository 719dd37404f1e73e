/*
 * Records board moves on a stack and undoes the latest one by carrying out its reverse through
 * Board and ToolbarScript. While an undo runs, AddMove ignores new moves. Lock stops both
 * recording and undoing. Each undo ends by recalculating the board's lights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UndoManager {

    private Board board;
    private ToolbarScript toolbar;
    private Stack<BoardMove> moves = new Stack<BoardMove>();
    /// <summary>
    /// True only inside Undo, so any AddMove call made during its board and toolbar calls is
    /// dropped instead of recorded.
    /// </summary>
    private bool isUndoOperationNow = false;
    /// <summary>
    /// Nothing in this class clears this flag, and Reset empties the stack but leaves the flag set.
    /// </summary>
    private bool locked = false;

    public UndoManager(Board board, ToolbarScript toolbar) {
        this.board = board;
        this.toolbar = toolbar;
    }

    public void Lock() {
        this.locked = true;
    }

    public void Reset() {
        moves.Clear();
    }

    public void AddMove(BoardMove move) {
        if (isUndoOperationNow || locked) {
            return;
        }
        moves.Push(move);
    }

    public int GetMovesCount() {
        return moves.Count;
    }

    public void Undo() {
        // With an empty stack or a locked manager, Undo does nothing.
        if (moves.Count <= 0 || locked) {
            return;
        }
        BoardMove move = moves.Pop();
        isUndoOperationNow = true;
        if(move.moveType == BoardMove.BoardMoveType.MOVE_TOOLBAR_TO_BOARD) {
            // A placement from the toolbar is undone by taking the piece off its target field and
            // back to the toolbar.
            DetonatorScript detonator = board.RetrieveDetonator(move.toX, move.toY);
            toolbar.AddDetonator(detonator, false, false);
            board.UpdateLights(false, false);
        }else if(move.moveType == BoardMove.BoardMoveType.MOVE_BOARD_TO_TOOLBAR) {
            // A move to the toolbar is undone by taking the piece from slot toSlot and putting it
            // back on its original field, restoring its old direction if it is an arrow type.
            DetonatorScript detonator = toolbar.RetrieveDetonator(move.toSlot, false);
            BoardPiece field = board.GetBoardPiece(1, move.fromX, move.fromY);
            board.EmptyFieldClicked((EmptyFieldScript) field, detonator);
            if(detonator.GetDetonatorType() == DetonatorType.ArrowDetonator || detonator.GetDetonatorType() == DetonatorType.MirrorArrowDetonator) {
                detonator.SetDirection(move.fromDirection);
            }
            board.UpdateLights(false, false);
        }else if(move.moveType == BoardMove.BoardMoveType.MOVE_TOOLBAR_TO_BOARD_REPLACE) {
            // Both pieces are taken out before either is put back, so the field and toSlot are
            // still read in the state the move left them.
            DetonatorScript placedDetonator = board.RetrieveDetonator(move.toX, move.toY);
            DetonatorScript replacedDetontor = toolbar.RetrieveDetonator(move.toSlot, false);
            BoardPiece field = board.GetBoardPiece(1, move.toX, move.toY);
            toolbar.AddDetonator(placedDetonator, false, false);
            board.EmptyFieldClicked((EmptyFieldScript) field, replacedDetontor);
            if(replacedDetontor.GetDetonatorType() == DetonatorType.ArrowDetonator || replacedDetontor.GetDetonatorType() == DetonatorType.MirrorArrowDetonator) {
                replacedDetontor.SetDirection(move.toDirection);
            }
            board.UpdateLights(false, false);
        }else if(move.moveType == BoardMove.BoardMoveType.MOVE_BOARD_TO_BOARD) {
            // The recorded from and to coordinates are passed to Replace in their stored order.
            board.Replace(move.fromX, move.fromY, move.toX, move.toY);
            board.UpdateLights(false, false);
        }else if(move.moveType == BoardMove.BoardMoveType.MOVE_ROTATE) {
            // Only arrow types have a direction, and the piece at the move's source gets its
            // fromDirection back.
            DetonatorScript detonator = (DetonatorScript) board.GetBoardPiece(0, move.fromX, move.fromY);
            if(detonator.GetDetonatorType() == DetonatorType.ArrowDetonator || detonator.GetDetonatorType() == DetonatorType.MirrorArrowDetonator) {
                detonator.SetDirection(move.fromDirection);
            }
            board.UpdateLights(false, false);
        }
        isUndoOperationNow = false;
    }
}
