/*
 * Replaces the base input manager's per-frame reading with empty overrides, so primary movement
 * only changes through SetMainPlayerMove. Start still sets up buttons and axes.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GameInputManager : InputManager
{

    protected override void Awake()
    {
        
    }

    protected override void Start()
    {
        InitializeButtons();
        InitializeAxis();
    }

    protected override void Update()
    {
        
    }

    protected override void LateUpdate()
    {
        
    }

    public void SetMainPlayerMove(float x, float y)
    {
        _primaryMovement.x = x;
        _primaryMovement.y = y;
    }
}
