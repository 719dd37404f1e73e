/*
 * A board cell with no piece, built on BoardPiece's shared lighting fields. A starting field
 * always reports itself lit and has its Animator flagged, while ordinary cells mirror the
 * inherited lighten flag. Each frame UpdateAnimationState turns the Animator's lit state on once
 * the delay has run out and notifies the parent board once per light-up. Clicks are forwarded to
 * the board unless the piece is frozen.
 */
using UnityEngine;

public class EmptyFieldScript : BoardPiece {

    private bool isStartingField;

    public EmptyFieldScript()
    {
    }

    public override BoardPieceType GetBoardPieceType()
    {
        return BoardPieceType.EmptyField;
    }

    public override bool IsLighten()
    {
        // Starting fields count as lit regardless of the inherited flag.
        if (isStartingField)
        {
            return true;
        }
        else
        {
            return lighten;
        }
    }

    public bool IsStartingField()
    {
        return isStartingField;
    }

    public void SetStartingField(bool startingField)
    {
        isStartingField = startingField;

        Animator anim = GetComponent<Animator>();
        anim.SetBool("isStarterField", startingField);
    }

    // Use this for initialization
    void Start () {
	
	}

    

    public override void Update () {
        base.Update();
    }

    public override void UpdateAnimationState()
    {

        // isStrikeAnimation guards the transition so OnFieldLightenUp fires once per light-up
        // instead of on every frame while lit.
        if (lighten && lightenAnimationDelayTimeLeft <= 0 && !isStrikeAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", true);

            parent.OnFieldLightenUp(posX, posY);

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
        // Frozen pieces ignore clicks entirely.
        if (freezed)
        {
            return;
        }

        // The click is reported first so that UpdateLights runs after the board has handled it.
        parent.EmptyFieldClicked(this, null);

        parent.UpdateLights(false, false);
    }
    
}
