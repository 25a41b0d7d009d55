using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using MoreMountains.Tools;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh Main scene at 1920 x 1080, driven by the host's typed commands,
/// with the printed lines captured.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Output);
        Screen.SetResolution(1920, 1080, true);
        typeof(PlacableManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        MainScene.Build();
        Engine.Frame();
    }

    protected static GameLevelManager Levels => Singleton<GameLevelManager>.Instance;
    protected static UIManager UI => UIManager.Instance;
    protected static GameMainPlayer Hero => Levels.levelController.MainPlayer;
    protected static Vector3 CameraAt => Camera.main.transform.position;

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    /// <summary>The screen pixels "x y" where the world point is now shown.</summary>
    protected static string Pixel(float x, float y) =>
        string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + (x - CameraAt.x) * 108, 540 + (y - CameraAt.y) * 108);

    /// <summary>Level 2 in edit mode, through the in-game retry of the current level.</summary>
    protected static void StartLevel2()
    {
        Run("click panel_start/btn_start");
        Levels.CurLevelId = 2;
        Run("click panel_ingame/btn_retry");
    }
}
