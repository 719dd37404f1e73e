using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A detonator standing on the board, or a toolbar slot of its type (holderType). Taps, drags and
/// rotator taps go to the Board, which applies the rules. The rotators of an arrow type on the
/// board show while it is selected and Control allows rotation, or always while Control locks them.
/// </summary>
public class DetonatorScript : BoardPiece {

    public DetonatorType detonatorType;
    public Directions direction;
    public BoardPieceHolderType holderType;
    public List<DetonatorRotatorScript> rotators;

    private bool selected;
    private bool dragging;
    private Vector3 mouseDownPosition;

    // Pixels the mouse must move while pressed before the press becomes a drag.
    private const float DragThreshold = 10f;

    public DetonatorScript()
    {
    }

    public override BoardPieceType GetBoardPieceType()
    {
        return BoardPieceType.Detonator;
    }

    public DetonatorType GetDetonatorType()
    {
        return detonatorType;
    }

    public bool IsArrow()
    {
        return detonatorType == DetonatorType.ArrowDetonator || detonatorType == DetonatorType.MirrorArrowDetonator;
    }

    public void SetDirection(Directions direction)
    {
        this.direction = direction;

        Animator anim = GetComponent<Animator>();
        anim.SetInteger("direction", (int)direction);
    }

    /// <summary>
    /// A selected detonator blinks.
    /// </summary>
    public void SetSelected(bool selected)
    {
        this.selected = selected;

        Animator anim = GetComponent<Animator>();
        anim.SetBool("blinking", selected);
    }

    public void RotateAndDeselect(Directions direction)
    {
        parent.RotateDetonator(this, direction);
    }

    public override void Update()
    {
        base.Update();

        bool showRotators = holderType == BoardPieceHolderType.BOARD && IsArrow() && !Control.detonatorsRotatorsDisabled
            && (Control.detonatorsRotatorsLocked || selected && Control.allowRotation);

        foreach (DetonatorRotatorScript rotator in rotators)
        {
            if (showRotators)
            {
                rotator.Show();
            }
            else
            {
                rotator.Hide();
            }
        }
    }

    public override void UpdateAnimationState()
    {
        if (lighten && lightenAnimationDelayTimeLeft <= 0 && !isStrikeAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", true);

            isStrikeAnimation = true;
        }

        if (!lighten && isStrikeAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", false);

            isStrikeAnimation = false;
        }
    }

    private void OnMouseDown()
    {
        mouseDownPosition = Input.mousePosition;
        dragging = false;
    }

    private void OnMouseDrag()
    {
        if (!dragging && !freezed && Control.allowDragAndDrop && (Input.mousePosition - mouseDownPosition).magnitude > DragThreshold)
        {
            dragging = parent.StartDragging(this);
        }
    }

    private void OnMouseUp()
    {
        if (dragging)
        {
            dragging = false;
            parent.DetonatorDropped(this);
        }
        else if (!freezed)
        {
            parent.DetonatorClicked(this);
        }
    }
}
