/*
 * Builds in code the assets and the Main scene that the game scripts expect, and leaves the scene
 * for Program to run frame by frame. Build first clears the engine, then registers sounds, the UI
 * prefab, the hero, two levels, the placeable items and a cutscene with Resources. Only after that
 * does it create the live objects: the camera, the GameManager with its canvas and roots, and the
 * input manager. Resources.Add takes any GameObject out of the scene, so everything registered
 * there acts as a template for scripts to load, while the objects made afterwards stay live.
 */
using System;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor's assets would hold, built in code: the Resources that the scripts load,
/// then the Main scene. Art is blank placeholders.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        // Without the reset, a second Build would add a second camera, manager and input manager
        // beside the objects left from the first.
        Engine.Reset();
        // Each key is the sound folder plus the name, which is the path GameSoundManager.LoadClip
        // asks for, so these three names load.
        foreach (var sound in new[] { UIManager.InterfaceBg, UIManager.GameBg, UIManager.ButtonEffect })
            Resources.Add(GameSoundManager.SoundFilePath + sound, new AudioClip { name = sound });
        Resources.Add("UI/ui_main", BuildUI());

        var hero = new GameObject("Hero", typeof(GameMainPlayer), typeof(PlayerController), typeof(Animator), typeof(BoxCollider2D), typeof(PlayerLevelBounds));
        Resources.Add("Hero", hero);
        // Level 1 is won by walking right to its end.
        Resources.Add(GameLevelManager.LevelFilePath + 1, BuildLevel("Level1", hero, Character.FacingDirections.Right, new Vector3(-9, -1.5f),
            (null, 0, -3, 24, 2), (typeof(EndPoint), 9, -1, 1, 2)));
        // Level 2: he walks left into a pit; a reverse point turns him, and an elevator lifts him
        // onto the platform with the end point before the ground runs out.
        Resources.Add(GameLevelManager.LevelFilePath + 2, BuildLevel("Level2", hero, Character.FacingDirections.Left, new Vector3(0, -1.5f),
            (null, -1, -3, 14, 2), (null, 7.5f, 0.5f, 9, 1), (typeof(EndPoint), 10, 2, 1, 2), (typeof(DiedPoint), -10, -5.5f, 4, 1)));
        var items = new PlacableItemList
        {
            items = new[] { BuildItem(1, typeof(ReversePoint), 1, 2), BuildItem(2, typeof(GameElevator), 1, 4) },
            levelConfigStrs = new[] { "1:1", "2:1,2" },
        };
        Resources.Add("ItemList", items);
        var cutscene = new GameObject("Cutscene", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
        // Frames are 1/60 s scaled by Time.timeScale, so a duration of 1 lets the director play
        // for 60 frames at timeScale 1 before it pauses.
        cutscene.duration = 1;
        Resources.Add("Cutscene", cutscene.gameObject);

        new GameObject("Main Camera", typeof(Camera), typeof(CameraLogic)).transform.position = new Vector3(0, 0, -10);
        var manager = new GameObject("GameManager", typeof(GameLauncher));
        var canvas = Child(manager, "Canvas", typeof(RectTransform), typeof(CanvasScaler), typeof(UIResolutionAdaptation));
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        var levelRoot = Child(manager, "LevelObjectRoot");
        Child(manager, "PropObjectRoot");
        var levels = manager.AddComponent<GameLevelManager>();
        levels.LevelObjectRoot = levelRoot.transform;
        levels.MaxLevel = 2;
        levels.cutscenes = new[] { null, cutscene };
        new GameObject("InputManager", typeof(GameInputManager));
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>The object at the path under root, made with RectTransforms where missing.</summary>
    static void Path(GameObject root, string path, Type component)
    {
        // Each segment reuses an existing child of that name before creating one, so the two
        // item_template entries in BuildUI put UIPlacableItem and LayoutElement on one object;
        // only the last segment receives the component.
        var t = root.transform;
        foreach (var name in path.Split('/'))
            t = t.Find(name) ?? Child(t.gameObject, name, typeof(RectTransform)).transform;
        t.gameObject.AddComponent(component);
    }

    static GameObject BuildUI()
    {
        var ui = new GameObject("ui_main", typeof(RectTransform));
        // Later siblings are drawn over earlier ones: in a run, img_block covers the tray and Begin.
        foreach (var (path, type) in new[]
        {
            ("panel_start/btn_start", typeof(Button)),
            ("panel_ingame", typeof(Animator)),
            ("panel_ingame/panel_items/Scroll View/Viewport/Content/item_template", typeof(UIPlacableItem)),
            ("panel_ingame/panel_items/Scroll View/Viewport/Content/item_template", typeof(LayoutElement)),
            ("panel_ingame/btn_begin", typeof(Button)),
            ("panel_ingame/img_block", typeof(Image)),
            ("panel_ingame/btn_retry", typeof(Button)),
            ("panel_ingame/img_drag", typeof(Image)),
            ("panel_gameover/btn_retry", typeof(Button)),
            ("panel_gameover/btn_home", typeof(Button)),
        })
            Path(ui, path, type);
        ui.transform.Find("panel_ingame/img_drag").gameObject.SetActive(false);
        ((RectTransform)ui.transform.Find("panel_ingame/panel_items/Scroll View")).sizeDelta = new Vector2(1920, 140);
        return ui;
    }

    /// <summary>
    /// Each box is (script, centre x, centre y, width, height), so Level 2's ground at x -1 with
    /// width 14 spans x -8 to 6, and its top is at y -2.
    /// </summary>
    static GameObject BuildLevel(string name, GameObject hero, Character.FacingDirections facing, Vector3 start,
        params (Type script, float x, float y, float width, float height)[] boxes)
    {
        var level = new GameObject(name, typeof(LayeredScenery));
        var controller = level.GetComponent<LevelController>();
        controller.playerPrefab = hero.GetComponent<GameMainPlayer>();
        // The bounds are centred on the origin, so they run from x -12 to 12 and y -7 to 7; Level
        // 2's DiedPoint box, x -12 to -8, fills the strip past the ground's left edge at -8.
        controller.LevelBounds = new Bounds(Vector3.zero, new Vector3(24, 14));
        controller.FacingDirection = facing;
        controller.StartPoint = Child(level, "StartPoint").transform;
        controller.StartPoint.position = start;
        level.GetComponent<LayeredScenery>().layers = new[]
        {
            new LayerInfo { layerRoot = Child(level, "layer_far").transform, layerScale = 0.5f },
            new LayerInfo { layerRoot = Child(level, "layer_near").transform, layerScale = 1.5f },
        };
        foreach (var (script, x, y, width, height) in boxes)
        {
            // A box with no script is named "ground" and gets only a BoxCollider2D; otherwise it
            // is named after the script type, which is added instead.
            var box = Child(level, script?.Name ?? "ground", script ?? typeof(BoxCollider2D));
            box.transform.position = new Vector3(x, y);
            var collider = box.GetComponent<BoxCollider2D>();
            collider.size = new Vector2(width, height);
            // Ground stays solid, so a CorgiController, which skips triggers, can land on it;
            // script boxes are triggers that only raise trigger messages.
            collider.isTrigger = script != null;
        }
        return level;
    }

    static PlacableItemDesc BuildItem(uint id, Type script, float width, float height)
    {
        // The prefab is named after the script, so ReversePoint is stored as "Items/ReversePoint",
        // and the same object is returned as the descriptor's prefab.
        var prefab = new GameObject(script.Name, script, typeof(SpriteRenderer));
        var collider = prefab.GetComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = true;
        Resources.Add("Items/" + script.Name, prefab);
        return new PlacableItemDesc { id = id, prefab = prefab, icon = new Sprite() };
    }
}
