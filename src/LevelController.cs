/*
 * Spawns the player at StartPoint and, while the game is in RUN state, drives it with a constant
 * horizontal input in the direction it faces. PauseLevel zeroes both that input and the player's
 * own pending move. InitLevel sets both the input manager and MainPlayer, and the other methods do
 * nothing while MainPlayer is null.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public enum GameState
{
    NONE = 0,

    Editor = 1, // 编辑器模式

    RUN = 2, // 运行
}


public class LevelController : MonoBehaviour
{
    public GameMainPlayer playerPrefab;

    public Bounds LevelBounds = new Bounds(Vector3.zero, Vector3.one * 10);
    public Transform StartPoint;

    public float MainPlayerMoveSpeed = 1;
    [HideInInspector]
    public GameMainPlayer MainPlayer;
    public Character.FacingDirections FacingDirection = Character.FacingDirections.Right;

    [HideInInspector]
    public bool IsFaceRight = false;

    private GameInputManager inputManager;

    public void InitLevel()
    {
        // The as-cast gives null if the input manager is not a GameInputManager.
        inputManager = InputManager.Instance as GameInputManager;
        MainPlayer = Instantiate(playerPrefab, new Vector3(0, 0), Quaternion.identity);

        MainPlayer.RespawnAt(StartPoint, FacingDirection);
        // Makes the player a sibling of this controller rather than leaving it at the scene root.
        MainPlayer.transform.parent = transform.parent;
    }

    public void UpdateLogic(GameState CurGameState)
    {
        if (MainPlayer == null)
        {
            return;
        }

        if (CurGameState == GameState.RUN)
        {
            // For example, speed 1 facing left gives -1. The facing is read again on each call, so
            // a change of facing alters the direction on the next update.
            float xMove = MainPlayerMoveSpeed * (MainPlayer.IsFacingRight ? 1 : -1);
            inputManager.SetMainPlayerMove(xMove, 0);
        }
    }

    public void PauseLevel()
    {
        if (MainPlayer != null)
        {
            inputManager.SetMainPlayerMove(0, 0);
            // 单次的运动清零
            MainPlayer.SetMove(0, 0);
        }
    }
}
