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
        Engine.Reset();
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
    static GameObject Path(GameObject root, string path, params Type[] components)
    {
        var t = root.transform;
        foreach (var name in path.Split('/'))
            t = t.Find(name) ?? Child(t.gameObject, name, typeof(RectTransform)).transform;
        foreach (var type in components)
            t.gameObject.AddComponent(type);
        return t.gameObject;
    }

    static GameObject BuildUI()
    {
        var ui = new GameObject("ui_main", typeof(RectTransform));
        foreach (var button in new[] { "panel_start/btn_start", "panel_ingame/btn_begin", "panel_ingame/btn_retry", "panel_gameover/btn_retry", "panel_gameover/btn_home" })
            Path(ui, button, typeof(Button));
        Path(ui, "panel_ingame", typeof(Animator));
        Path(ui, "panel_ingame/img_block", typeof(Image));
        Path(ui, "panel_ingame/img_drag", typeof(Image)).SetActive(false);
        Path(ui, "panel_ingame/panel_items/Scroll View/Viewport/Content/item_template", typeof(UIPlacableItem), typeof(LayoutElement));
        ((RectTransform)ui.transform.Find("panel_ingame/panel_items/Scroll View")).sizeDelta = new Vector2(1920, 140);
        return ui;
    }

    static GameObject BuildLevel(string name, GameObject hero, Character.FacingDirections facing, Vector3 start,
        params (Type script, float x, float y, float width, float height)[] boxes)
    {
        var level = new GameObject(name, typeof(LayeredScenery));
        var controller = level.GetComponent<LevelController>();
        controller.playerPrefab = hero.GetComponent<GameMainPlayer>();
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
            var box = Child(level, script?.Name ?? "ground", script ?? typeof(BoxCollider2D));
            box.transform.position = new Vector3(x, y);
            var collider = box.GetComponent<BoxCollider2D>();
            collider.size = new Vector2(width, height);
            collider.isTrigger = script != null;
        }
        return level;
    }

    static PlacableItemDesc BuildItem(uint id, Type script, float width, float height)
    {
        var prefab = new GameObject(script.Name, script, typeof(SpriteRenderer));
        var collider = prefab.GetComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = true;
        Resources.Add("Items/" + script.Name, prefab);
        return new PlacableItemDesc { id = id, prefab = prefab, icon = new Sprite() };
    }
}
