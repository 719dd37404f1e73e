/*
 * A star piece that switches its Animator between dark and lit, with a sound for each change, and
 * notifies the board when it lights. IsAnimationWaiting treats it as busy while its delay counts
 * down or while its Animator's layer 0 is in neither the "star" nor the "key_light" state.
 */
using UnityEngine;

public class StarScript : BoardPiece {
    public AudioClip toLightSound;
    public AudioClip toDarkSound;
    
    public StarScript() {

    }

    private bool isLightenAnimation;

    public override BoardPieceType GetBoardPieceType()
    {
        return BoardPieceType.Star;
    }

    public override bool IsAnimationWaiting()
    {
        Animator anim = GetComponent<Animator>();

        bool nameStar = anim.GetCurrentAnimatorStateInfo(0).IsName("star");
        bool nameKeyLight = anim.GetCurrentAnimatorStateInfo(0).IsName("key_light");
        bool inAllowedAnimation = nameStar || nameKeyLight;
        bool waiting = lightenAnimationDelayTimeLeft > 0 || !inAllowedAnimation;

        return waiting;
    }

    public override void UpdateAnimationState()
    {
        // isLightenAnimation limits each transition, its sound and the OnFieldLightenUp call to
        // one run per change of the inherited lighten flag.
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
}
