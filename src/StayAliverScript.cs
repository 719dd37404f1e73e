/*
 * A stay-aliver piece that toggles its Animator and an attached effect object with its lit state.
 * Lighting it hides lightenEffect and plays toLightSound, and darkening it shows the effect again
 * with toDarkSound. IsAnimationWaiting reports it busy during the lighting delay or while outside
 * "vampire1_good" and "vampire1_bad", and a mouse release fires a tap trigger.
 */
using UnityEngine;

public class StayAliverScript : BoardPiece {

    public AudioClip toLightSound;
    public AudioClip toDarkSound;
    public GameObject lightenEffect;

    public StayAliverScript()
    {
    }

    private bool isLightenAnimation;

    public override BoardPieceType GetBoardPieceType()
    {
        return BoardPieceType.StayAliver;
    }

    public void Start()
    {
        // lightenEffect must be assigned, because UpdateAnimationState toggles it on every
        // transition.
        if (!lightenEffect)
        {
            Debug.LogError("No Holy Blast attached to StayAliverScript");
        }
    }

    public override bool IsAnimationWaiting()
    {
        Animator anim = GetComponent<Animator>();

        bool nameGood = anim.GetCurrentAnimatorStateInfo(0).IsName("vampire1_good");
        bool nameBad = anim.GetCurrentAnimatorStateInfo(0).IsName("vampire1_bad");
        bool inAllowedAnimation = nameGood || nameBad;

        bool waiting = lightenAnimationDelayTimeLeft > 0 || !inAllowedAnimation;

        return waiting;
    }

    public override void UpdateAnimationState()
    {

        // The isLightenAnimation guard limits the board's OnFieldLightenUp call to once per
        // light-up.
        if (lighten && lightenAnimationDelayTimeLeft <= 0 && !isLightenAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", true);
            applicationModel.PlaySound(toLightSound);
            lightenEffect.SetActive(false);

            parent.OnFieldLightenUp(posX, posY);

            isLightenAnimation = lighten;
        }


        if (!lighten && isLightenAnimation)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("lighten", false);

            applicationModel.PlaySound(toDarkSound);
            lightenEffect.SetActive(true);

            isLightenAnimation = lighten;
        }
    }

    /// <summary>
    /// Only fires the Animator trigger, with no call to the board.
    /// </summary>
    public void OnMouseUp()
    {
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("tap");
    }
}
