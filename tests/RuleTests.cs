/*
 * Covers the edge cases under the gameplay: loading levels past the last one or without a prefab
 * or controller, filling the tray from id lists, the tray's hit area at two resolutions, camera
 * and level bounds, and background music.
 */
using System.Text.RegularExpressions;
using MoreMountains.Tools;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths that the gameplay rests on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void GotoNewLevel_LoadsNothingAboveMaxLevel_WithoutAPrefab_OrWithoutAController()
    {
        Run("click panel_start/btn_start");
        var level = Levels.levelController;
        // Level 3 is above MaxLevel, so the current level stays loaded.
        Levels.GotoNewLevel(3);
        Assert.Same(level, Levels.levelController);

        Levels.MaxLevel = 3;
        Levels.GotoNewLevel(3);
        // Once level 3 is allowed, the missing prefab is reported and the current level is kept.
        Assert.Contains("CurLevel levelPrefabs is null", Output.ToString());
        Assert.Same(level, Levels.levelController);

        Resources.Add("Levels/Level3", new GameObject("Level3"));
        Levels.GotoNewLevel(3);
        // A prefab without a level controller is reported, and the game stays in edit mode.
        Assert.Contains("CurLevel levelcontroller is null", Output.ToString());
        Assert.Equal(GameState.Editor, Levels.CurGameState);
    }

    [Fact]
    public void CompletingTheLastLevel_LoadsNothingMore()
    {
        StartLevel2();
        // Level 2 is the last one, so completing it ends the run and stays on level 2.
        Levels.CompleteCurLevel();
        Run("frames 100");
        Assert.Equal(2, Levels.CurLevelId);
        Assert.Equal(GameState.NONE, Levels.CurGameState);
        Assert.Equal("Level2(Clone)", Levels.levelController.gameObject.name);
    }

    [Fact]
    public void Tray_SkipsIdsWithoutConfig_AndAcrossALevelWithoutEntryKeepsItsItems()
    {
        Run("click panel_start/btn_start");
        // Id 9 has no config and is skipped, so id 2, the elevator, takes GUID 0 and no GUID 1
        // exists.
        PlacableManager.Instance.InitWithItems(new uint[] { 9, 2 });
        Assert.NotNull(PlacableManager.Instance.GetSceneItemByGUID(0).GetComponent<GameElevator>());
        Assert.Null(PlacableManager.Instance.GetSceneItemByGUID(1));

        // Level 5 has no entry in the config, so the tray keeps its items.
        PlacableManager.Instance.InitWithLevel(5);
        Assert.NotNull(PlacableManager.Instance.GetSceneItemByGUID(0).GetComponent<GameElevator>());
    }

    [Fact]
    public void TrayArea_EndsAtTheScrollViewsHeight_InCanvasUnits()
    {
        Run("click panel_start/btn_start");
        // The tray is 140 pixels high at 1080 and 70 at 540, so it scales with the screen height.
        Assert.True(PlacableManager.Instance.IsInUIArea(new Vector3(0, 140)));
        Assert.False(PlacableManager.Instance.IsInUIArea(new Vector3(0, 141)));
        Screen.SetResolution(960, 540, true);
        Assert.True(PlacableManager.Instance.IsInUIArea(new Vector3(0, 70)));
        Assert.False(PlacableManager.Instance.IsInUIArea(new Vector3(0, 71)));
    }

    [Fact]
    public void Camera_IsClampedAtEachBound_TheBottomLoweredByTheTray()
    {
        // The view is 17.78 x 10 world units, the level 24 x 14 about the origin, the tray 1.3 high.
        Run("click panel_start/btn_start", "touch 960 540 2960 540", "frames 60");
        // -3.11 = -(12 - 8.89).
        Assert.Equal(-3.11f, CameraAt.x, 2);
        Run("touch 960 540 -1040 540", "frames 60");
        Assert.Equal(3.11f, CameraAt.x, 2);
        Run("touch 960 540 960 -1460", "frames 60");
        // 2 = 7 - 5, the top bound less half the view height.
        Assert.Equal(2, CameraAt.y, 2);
        Run("touch 960 540 960 2540", "frames 60");
        // -3.30 = -7 + 5 - 1.3, the bottom bound lowered by the tray.
        Assert.Equal(-3.30f, CameraAt.y, 2);
    }

    [Fact]
    public void LevelBounds_KillBelow_HoldTheSides_AndActOnlyInARun()
    {
        Run("click panel_start/btn_start", "drag 0 100 70 " + Pixel(-5, -1.5f), "click panel_ingame/btn_begin", "frames 150");
        // Turned left at -5, he is held at -11.5 by the side bound, and the run goes on.
        Assert.Equal(-11.5f, Hero.transform.position.x, 2);
        Assert.Equal(GameState.RUN, Levels.CurGameState);

        // Level 2 turned right: he walks off the ground's end and falls out of the level.
        StartLevel2();
        Run("drag 0 100 70 " + Pixel(-3, -1.5f), "click panel_ingame/btn_begin", "frames 200");
        Assert.True(UI.panel_gameover.gameObject.activeSelf);
        Assert.True(Hero.transform.position.x > 6);
        Run("frames 60");
        // The 60 extra frames add no second death.
        Assert.Single(Regex.Matches(Output.ToString(), "PlayerDied"));
    }

    [Fact]
    public void Music_TheSameNameGoesOn_AMissingOneIsReported()
    {
        // Asking again for the music that is already playing prints nothing, and an unknown name
        // is reported.
        Singleton<GameSoundManager>.Instance.PlayBg(UIManager.InterfaceBg);
        Singleton<GameSoundManager>.Instance.PlayBg("none");
        Assert.Single(Regex.Matches(Output.ToString(), "sound: interface"));
        Assert.Contains("sound is null: none", Output.ToString());
    }
}
