/*
 * A mine piece that switches its Animator between dark and lit states, with a sound for each
 * change. IsAnimationWaiting reports the piece busy while its lighting delay is pending or its
 * Animator is outside the two resting states. A mouse release plays a tap animation.
 */
using UnityEngine;

public class MineScript : BoardPiece {
    
    public AudioClip toLightSound;
    public AudioClip toDarkSound;

    public MineScript()
    {
    }

    private bool isLightenAnimation;

    public override BoardPieceType GetBoardPieceType()
    {
        return BoardPieceType.Mine;
    }

    public override bool IsAnimationWaiting()
    {
        Animator anim = GetComponent<Animator>();

        bool nameGood = anim.GetCurrentAnimatorStateInfo(0).IsName("monster1_good");
        bool nameBad = anim.GetCurrentAnimatorStateInfo(0).IsName("monster1_bad");
        bool inAllowedAnimation = nameGood || nameBad;

        // Busy while the delay is still counting down or while layer 0 is in neither
        // "monster1_good" nor "monster1_bad".
        bool waiting = lightenAnimationDelayTimeLeft > 0 || !inAllowedAnimation;

        return waiting;
    }

    public override void UpdateAnimationState()
    {
        // isLightenAnimation makes the lit transition, its sound and the OnFieldLightenUp notice
        // happen once per light-up; the dark transition likewise runs once.
        if (lighten && lightenAnimationDelayTimeLeft <= 0 && !isLightenAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", true);

            applicationModel.PlaySound(toLightSound);

            parent.OnFieldLightenUp(posX, posY);

            isLightenAnimation = lighten;
        }


        if (!lighten && isLightenAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", false);

            applicationModel.PlaySound(toDarkSound);

            isLightenAnimation = lighten;
        }
    }


    /// <summary>
    /// Only fires the Animator trigger; the board is not told about the tap.
    /// </summary>
    public void OnMouseUp()
    {
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("tap");
    }
    
}
