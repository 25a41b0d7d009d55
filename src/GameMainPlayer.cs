/*
 * Character subclass whose whole update can be frozen through isPause. Outside code can also set a
 * force on its controller directly or flip its facing.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class GameMainPlayer : Character
{
    private CorgiController playerController;

    public bool isPause;

    protected override void Awake()
    {
        base.Awake();

        playerController = GetComponent<CorgiController>();
    }

    protected override void Update()
    {
        if (isPause)
            return;

        base.Update();
    }

    public void SetMove(float x, float y)
    {
        playerController.SetForce(new Vector2(x, y));
    }

    public void ReverseDir()
    {
        Face(IsFacingRight ? FacingDirections.Left : FacingDirections.Right);
    }
}
