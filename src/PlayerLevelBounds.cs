/*
 * Player bounds handler that takes its bounds from the level controller and acts only while the
 * game is in RUN state. A Kill bound reports a death to the level manager, and a Constrain bound
 * snaps the player to the constrained position. Any other behavior is ignored.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class PlayerLevelBounds : CharacterLevelBounds
{

    public override void Start()
    {
        _character = GetComponent<Character>();
        _controller = GetComponent<CorgiController>();


        _boxCollider = GetComponent<BoxCollider2D>();

        if (Singleton<GameLevelManager>.Instance != null
            && Singleton<GameLevelManager>.Instance.levelController != null)
        {
            // If the manager or its controller is missing, _bounds keeps whatever value it already
            // had.
            _bounds = Singleton<GameLevelManager>.Instance.levelController.LevelBounds;
        }
    }

    protected override void ApplyBoundsBehavior(BoundsBehavior behavior, Vector2 constrainedPosition)
    {
        // Without a character or manager nothing is applied, so leaving bounds in editor mode
        // neither kills nor moves the player.
        if (_character == null || Singleton<GameLevelManager>.Instance == null)
        {
            return;
        }

        if (Singleton<GameLevelManager>.Instance.CurGameState != GameState.RUN)
        {
            return;
        }

        if (behavior == BoundsBehavior.Kill)
        {
            Singleton<GameLevelManager>.Instance.PlayerDied();
            return;
        }

        if (behavior == BoundsBehavior.Constrain)
        {
            transform.position = constrainedPosition;
            return;
        }
    }
}
