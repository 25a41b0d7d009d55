/*
 * Plays the game end to end through typed commands and then reads the scene, the UI panels, the
 * animator flags and the captured console lines, with each test starting from the fresh scene the
 * base constructor builds. Screen points map to world points at 108 pixels per unit about the
 * screen centre (960, 540), so with the camera at the origin a drag to 1500 400 lands at world
 * (540 / 108, -140 / 108) = (5, -1.3). The tray covers the bottom 140 pixels, and the camera stays
 * within 3.11 units of the origin on x.
 */
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, played through the typed commands.</summary>
public class GameplayTests : GameTest
{
    [Fact]
    public void Launch_ShowsHomeWithInterfaceMusic()
    {
        Assert.True(UI.panel_start.gameObject.activeSelf);
        Assert.False(UI.panel_ingame.gameObject.activeSelf);
        Assert.False(UI.panel_gameover.gameObject.activeSelf);
        // No command has run yet, so the home panel and its looping music come from the launch
        // alone.
        Assert.Contains("sound: interface (loop)", Output.ToString());
    }

    [Fact]
    public void Start_LoadsTheLevelInEditModeWithItsItems()
    {
        Run("click panel_start/btn_start");
        Assert.Contains("sound: button", Output.ToString());
        Assert.Contains("sound: main (loop)", Output.ToString());
        Assert.True(UI.panel_ingame.gameObject.activeSelf);
        Assert.Equal("Level1(Clone)", Levels.levelController.gameObject.name);
        Assert.Equal(GameState.Editor, Levels.CurGameState);
        // Edit mode stops time, so nothing moves until the run begins.
        Assert.Equal(0, Time.timeScale);
        Assert.True(UI.anim_panel_ingame.GetBool("Expand"));
        Assert.False(UI.img_block.raycastTarget);
        // Level 1 starts with its one item, a ReversePoint, already in the scene as GUID 0 and has
        // no second tray entry.
        Assert.NotNull(PlacableManager.Instance.GetSceneItemByGUID(0).GetComponent<ReversePoint>());
        Assert.Null(PlacableManager.Instance.GetUIItemByGUID(1));

        // With item 0's prefab cleared and the level reloaded, the drag can't put it in the scene,
        // and its tray entry stays.
        Resources.Load<PlacableItemList>("ItemList").items[0].prefab = null;
        Run("click panel_ingame/btn_retry", "drag 0 100 70 1500 400");
        Assert.NotNull(PlacableManager.Instance.GetUIItemByGUID(0));
        Assert.Null(PlacableManager.Instance.GetSceneItemByGUID(0));
    }

    [Fact]
    public void Cutscene_HidesTheInGamePanelThenLoadsTheLevel()
    {
        // After 180 frames the cutscene is showing: the in-game panel is hidden and the level is
        // gone, and level 2 appears only after 60 more frames.
        Run("click panel_start/btn_start", "click panel_ingame/btn_begin", "frames 180");
        Assert.False(UI.panel_ingame.gameObject.activeSelf);
        // Unity's overloaded == treats a destroyed object as null, which a plain reference check
        // would not see.
        Assert.True(Levels.levelController == null);
        Run("frames 60");
        Assert.True(UI.panel_ingame.gameObject.activeSelf);
        Assert.Equal("Level2(Clone)", Levels.levelController.gameObject.name);
        Assert.Equal(GameState.Editor, Levels.CurGameState);
    }

    [Fact]
    public void PlaceItems_FromTheTray_BackOverIt_AndAgainFromTheScene()
    {
        Run("click panel_start/btn_start", "drag 0 100 70 1500 400");
        var sceneItem = PlacableManager.Instance.GetSceneItemByGUID(0);
        var trayEntry = PlacableManager.Instance.GetUIItemByGUID(0);
        // (1500 - 960) / 108 = 5 and (400 - 540) / 108 ≈ -1.3, with the camera at the origin.
        Assert.Equal(5, sceneItem.transform.position.x, 2);
        Assert.Equal(-1.3f, sceneItem.transform.position.y, 2);
        // While the item is in the scene its tray entry is shrunk to zero.
        Assert.Equal(Vector3.zero, trayEntry.transform.localScale);

        // Moving it down to y = 60, inside the tray, parks the scene item at x = 2000 and shows
        // its tray entry again.
        Run("move 0 1500 400 300 60");
        Assert.Equal(2000, sceneItem.transform.position.x);
        Assert.Equal(Vector3.one, trayEntry.transform.localScale);
        // The drop at y = 100 is still inside the tray, so the item stays parked.
        Run("drag 0 300 60 600 100");
        Assert.Equal(2000, sceneItem.transform.position.x);

        Run("drag 0 100 70 960 400", "move 0 960 400 420 508");
        // (420 - 960) / 108 = -5 and (508 - 540) / 108 ≈ -0.3.
        Assert.Equal(-5, sceneItem.transform.position.x, 2);
        Assert.Equal(-0.3f, sceneItem.transform.position.y, 2);
    }

    [Fact]
    public void Camera_PansByTouchInsideTheLevel_AndFollowsTheHero()
    {
        // The finger moves +200, -100 pixels and the camera moves the other way by 200 / 108 ≈
        // 1.85 and 100 / 108 ≈ 0.93 units.
        Run("click panel_start/btn_start", "touch 960 540 1160 440", "frames 60");
        Assert.Equal(-1.85f, CameraAt.x, 2);
        Assert.Equal(0.93f, CameraAt.y, 2);
        // A 1100 pixel swipe would move about 10.2 units, but the camera stops at -3.11, the
        // level's half width 12 less the half view 8.89.
        Run("touch 960 540 2060 540", "frames 60");
        Assert.Equal(-3.11f, CameraAt.x, 2);

        Run("click panel_ingame/btn_begin", "frames 100");
        // Once the run begins the camera follows the hero, up to one unit behind him, at his
        // height of -1.5.
        Assert.InRange(CameraAt.x, Hero.transform.position.x - 1, Hero.transform.position.x);
        Assert.Equal(-1.5f, CameraAt.y, 2);
    }

    [Fact]
    public void Begin_PutsTheHeroAtStartFacingTheLevelsWay_WalkingWhileTheRunLasts()
    {
        Run("click panel_start/btn_start", "click panel_ingame/btn_begin");
        Assert.Equal(GameState.RUN, Levels.CurGameState);
        Assert.Equal(1, Time.timeScale);
        Assert.True(UI.img_block.raycastTarget);
        Assert.False(UI.anim_panel_ingame.GetBool("Expand"));
        Assert.True(Hero.IsFacingRight);
        Assert.Equal(-8.9f, Hero.transform.position.x, 2);
        Assert.Equal(-1.5f, Hero.transform.position.y, 2);

        Run("frames 60");
        // He walks 6 units in 60 frames, and pausing then holds him where he is.
        Assert.Equal(-2.9f, Hero.transform.position.x, 2);
        Levels.PauseLevel();
        Run("frames 10");
        Assert.Equal(-2.9f, Hero.transform.position.x, 2);
    }

    [Fact]
    public void ReversePoint_TurnsTheHeroOncePerPass()
    {
        // The ReversePoint is dropped at world (-5, -1.5), on his path.
        Run("click panel_start/btn_start", "drag 0 100 70 " + Pixel(-5, -1.5f), "click panel_ingame/btn_begin", "frames 25");
        Assert.True(Hero.IsFacingRight);
        Run("frames 10");
        Assert.False(Hero.IsFacingRight);
        Run("frames 20");
        // Twenty frames later he still faces left and has gone back past -6.5, so he turned only
        // once.
        Assert.False(Hero.IsFacingRight);
        Assert.True(Hero.transform.position.x < -6.5f);
    }

    [Fact]
    public void Elevator_LiftsTheHeroWhileHeIsInside()
    {
        StartLevel2();
        // In level 2, tray item 1 is dropped at world (-2, -0.5) on his path.
        Run("drag 1 100 70 " + Pixel(-2, -0.5f), "click panel_ingame/btn_begin", "frames 5");
        Assert.Equal(-1.5f, Hero.transform.position.y, 2);
        Run("frames 15");
        Assert.True(Hero.transform.position.y > 0.5f);
        Assert.True(Hero.GetComponent<Animator>().GetBool("IsJump"));
        Run("frames 40");
        // Once he has left it he falls back to the ground at -1.5.
        Assert.Equal(-1.5f, Hero.transform.position.y, 2);
    }

    [Fact]
    public void Death_AtADiedPoint_ShowsGameOver()
    {
        StartLevel2();
        // Bounds too deep to kill him, so that only the DiedPoint can.
        Levels.levelController.LevelBounds = new Bounds(Vector3.zero, new Vector3(24, 100));
        Run("click panel_ingame/btn_begin", "frames 150");
        Assert.Contains("PlayerDied", Output.ToString());
        Assert.True(UI.panel_gameover.gameObject.activeSelf);
        Assert.False(UI.panel_ingame.gameObject.activeSelf);
        Assert.Equal(GameState.NONE, Levels.CurGameState);
        var x = Hero.transform.position.x;
        Run("frames 10");
        // After death he stays where he fell.
        Assert.Equal(x, Hero.transform.position.x);
    }

    [Fact]
    public void EndPoint_LoadsTheNextLevel()
    {
        Levels.cutscenes = null;
        Run("click panel_start/btn_start", "click panel_ingame/btn_begin", "frames 180");
        Assert.Contains("completeLevel", Output.ToString());
        Assert.Equal(2, Levels.CurLevelId);
        Assert.Equal("Level2(Clone)", Levels.levelController.gameObject.name);
        Assert.Equal(GameState.Editor, Levels.CurGameState);
    }

    [Fact]
    public void GameOverRetryAndHome_AndInGameRetry()
    {
        StartLevel2();
        Run("click panel_ingame/btn_begin", "frames 10", "click panel_ingame/btn_retry");
        Assert.Equal(GameState.Editor, Levels.CurGameState);
        Assert.Equal(0, Time.timeScale);
        // Retrying during a run removes the hero until the next begin.
        Assert.Null(Hero);

        Run("click panel_ingame/btn_begin", "frames 150", "click panel_gameover/btn_retry");
        Assert.True(UI.panel_ingame.gameObject.activeSelf);
        Assert.Equal(GameState.Editor, Levels.CurGameState);
        Assert.Null(Hero);

        Run("click panel_ingame/btn_begin", "frames 150", "click panel_gameover/btn_home");
        Assert.True(UI.panel_start.gameObject.activeSelf);
        Assert.True(Levels.levelController == null);
        // Going home switches back to the interface music, and nothing else is printed after it.
        Assert.EndsWith("sound: interface (loop)\n", Output.ToString());
    }

    [Fact]
    public void LayeredScenery_ScrollsWithTheCamera()
    {
        // The 1000 pixel swipe to the left carries the camera right until the clamp at 3.11 stops
        // it.
        Run("click panel_start/btn_start", "touch 960 540 -40 540", "frames 60");
        var layers = Levels.levelController.GetComponent<LayeredScenery>().layers;
        Assert.Equal(12, layers[0].layerRoot.position.x, 2);
        Assert.Equal(-12, layers[1].layerRoot.position.x, 2);
    }

    [Fact]
    public void WideScreens_MatchTheCanvasByHeight()
    {
        // At 16:9 the canvas matches by width; the wider screen switches it to match by height.
        Assert.Equal(0, UI.cs.matchWidthOrHeight);
        Screen.SetResolution(2340, 1080, true);
        MainScene.Build();
        Engine.Frame();
        Assert.Equal(1, UI.cs.matchWidthOrHeight);
        Run("click panel_start/btn_start", "drag 0 100 70 1500 400");
        // The drag image's anchored x equals the touch's pixel x on the wide screen.
        Assert.Equal(1500, PlacableManager.Instance.img_drag.rectTransform.anchoredPosition.x, 2);
    }

    [Fact]
    public void ItemConfig_ABadStringIsReported()
    {
        // "2:x" fails to parse, yet level 1's tray is still filled, because "1:1" is parsed before
        // the bad string.
        Resources.Load<PlacableItemList>("ItemList").levelConfigStrs = new[] { "1:1", "2:x" };
        Run("click panel_start/btn_start");
        Assert.Contains("level placable error!", Output.ToString());
        Assert.NotNull(PlacableManager.Instance.GetUIItemByGUID(0));
    }

    [Fact]
    public void JumpTriggers_IsJump_JumpDownWhileFalling_JumpEndOnLanding()
    {
        Run("click panel_start/btn_start", "click panel_ingame/btn_begin");
        var animator = Hero.GetComponent<Animator>();
        Assert.False(animator.GetBool("IsJump"));
        // A vertical speed of 10 sets IsJump at once, and JumpDown follows only once he is
        // falling.
        Hero.SetMove(0, 10);
        Assert.True(animator.GetBool("IsJump"));
        Run("frames 15");
        Assert.False(animator.GetBool("JumpDown"));
        Run("frames 10");
        Assert.True(animator.GetBool("JumpDown"));
        // The animator is put into the jump_down state before landing is checked for JumpEnd.
        animator.Play("jump_down");
        Assert.False(animator.GetBool("JumpEnd"));
        Run("frames 40");
        Assert.True(animator.GetBool("JumpEnd"));
    }
}
