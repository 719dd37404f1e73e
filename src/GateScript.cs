/*
 * A directional gate piece whose look comes from four child objects, one per direction.
 * SetDirection, called with either a Directions value or a level character signature, deactivates
 * the previously shown child and activates the matching one. That child's Animator then carries
 * the lit state set in UpdateAnimationState. SetDirection must run before lighting is animated,
 * since that method uses the active child.
 */
using UnityEngine;

public class GateScript : BoardPiece {

    public Directions gateDirection;

    public GameObject upObject;
    public GameObject rightObject;
    public GameObject downObject;
    public GameObject leftObject;
    /// <summary>
    /// Null until the first SetDirection; setting gateDirection in the inspector does not by itself
    /// activate any child.
    /// </summary>
    private GameObject currentActiveObject;

    private bool isLightenAnimation;

    public GateScript()
    {
    }


    public override BoardPieceType GetBoardPieceType()
    {
        return BoardPieceType.Gate;
    }

    public Directions GetGateDirection()
    {
        return gateDirection;
    }

    public void SetDirection(Directions direction)
    {
        gateDirection = direction;

        // Hides the old child first so only one direction object is active at a time.
        if (currentActiveObject)
        {
            currentActiveObject.SetActive(false);
        }

        if (direction == Directions.Left)
        {
            currentActiveObject = leftObject;
        }
        else if (direction == Directions.Right)
        {
            currentActiveObject = rightObject;
        }
        else if (direction == Directions.Up)
        {
            currentActiveObject = upObject;
        }
        else if (direction == Directions.Down)
        {
            currentActiveObject = downObject;
        }

        currentActiveObject.SetActive(true);
    }

    public void SetDirection(BoardPieceCharSignature charSignature)
    {
        // Only the four gate signatures are handled; any other signature leaves the gate
        // unchanged.
        if(charSignature == BoardPieceCharSignature.GateLeft)
        {
            SetDirection(Directions.Left);
        }
        else if (charSignature == BoardPieceCharSignature.GateRight)
        {
            SetDirection(Directions.Right);
        }
        else if (charSignature == BoardPieceCharSignature.GateUp)
        {
            SetDirection(Directions.Up);
        }
        else if (charSignature == BoardPieceCharSignature.GateDown)
        {
            SetDirection(Directions.Down);
        }
    }

    public override void UpdateAnimationState()
    {
        // The lit flag goes to the active child's Animator, not to this object, and
        // isLightenAnimation makes OnFieldLightenUp fire once per light-up.
        if (lighten && lightenAnimationDelayTimeLeft <= 0 && !isLightenAnimation)
        {
            Animator anim = currentActiveObject.GetComponent<Animator>();
            anim.SetBool("isLighten", true);

            parent.OnFieldLightenUp(posX, posY);

            isLightenAnimation = lighten;
        }


        if (!lighten && isLightenAnimation)
        {
            Animator anim = currentActiveObject.GetComponent<Animator>();
            anim.SetBool("isLighten", false);

            isLightenAnimation = lighten;
        }
    }


}
