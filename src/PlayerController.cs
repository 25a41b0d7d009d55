/*
 * Corgi controller that drives a jump animator. A jump trigger fires whenever vertical force is
 * set, and each update picks the falling or landing animation from the collision state.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class PlayerController : CorgiController
{

    private Animator animator;
    
    public virtual void Start()
    {
        animator = GetComponent<Animator>();
    }

    //jump input
    public override void SetVerticalForce(float y)
    {
        base.SetVerticalForce(y);

        animator.SetTrigger("IsJump");
    }

    protected override void Update()
    {
        base.Update();

        // JumpEnd fires on landing only while a jump state is playing, and JumpDown fires only
        // when neither jump state is playing, so each trigger is set once per phase rather than
        // every frame.
        if (State.IsCollidingBelow)
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("jump_ready") || animator.GetCurrentAnimatorStateInfo(0).IsName("jump_down"))
            {
                animator.SetTrigger("JumpEnd");
            }
        }
        else if (State.IsFalling)
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("jump_down")
                && !animator.GetCurrentAnimatorStateInfo(0).IsName("jump_ready"))
            {
                animator.SetTrigger("JumpDown");
            }
        }
    }

}
