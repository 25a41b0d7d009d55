/*
 * Runs the game as a console program: Main builds the scene, runs one frame, then reads commands
 * from standard input until input ends. Run turns each command into a button click, pointer or
 * touch events, or plain frames, running Engine.Frame after each event. Show prints the UI state,
 * tray and scene items, scenery layers, hero and camera. Clicks and drags first pass through
 * Covered, which mimics img_block catching the pointer before what lies beneath it.
 */
using System;
using System.Globalization;
using System.Linq;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. Builds the Main scene, runs frames, turns typed commands
/// into input and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            var size = args[0].Split('x');
            // An argument such as "1280x720" sets Screen to 1280 by 720; a missing or non-numeric
            // part throws before the scene is built.
            Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
        }
        MainScene.Build();
        // The first frame sends Start to the active components, so the scene is set up before the
        // first command.
        Engine.Frame();
        Console.WriteLine("commands: click PATH | drag N X1 Y1 X2 Y2 | move N X1 Y1 X2 Y2 | touch X1 Y1 X2 Y2 | frames N | show");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                // A bad command, such as "frames x" failing int.Parse, only prints its message,
                // and the loop reads the next line.
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>One typed command; each pointer or touch event is followed by one frame.</summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // At(i) reads words i and i+1 as one point with invariant culture, so "drag 1 10.5 20 30
        // 40" gives from (10.5, 20) and to (30, 40).
        Vector2 At(int i) => new Vector2(float.Parse(words[i], CultureInfo.InvariantCulture), float.Parse(words[i + 1], CultureInfo.InvariantCulture));
        switch (words.FirstOrDefault())
        {
            case "click":
                var button = UIManager.Instance.cs.transform.Find("ui_main/" + words[1]);
                if (button == null || !button.gameObject.activeInHierarchy || Covered(button))
                {
                    Console.WriteLine("not clickable now: " + words[1]);
                    return;
                }
                button.GetComponent<Button>().onClick.Invoke();
                Engine.Frame();
                break;
            case "drag":
                Pointer(PlacableManager.Instance.GetUIItemByGUID(uint.Parse(words[1])), At(2), At(4));
                break;
            case "move":
                Pointer(PlacableManager.Instance.GetSceneItemByGUID(uint.Parse(words[1])), At(2), At(4));
                break;
            case "touch":
                // One frame each for Began at the first point, Moved to the second and Ended
                // there; the touches are then cleared so later frames see no finger.
                foreach (var (phase, position) in new[] { (TouchPhase.Began, At(1)), (TouchPhase.Moved, At(3)), (TouchPhase.Ended, At(3)) })
                {
                    Input.touches = new[] { new Touch { phase = phase, position = position } };
                    Engine.Frame();
                }
                Input.touches = new Touch[0];
                break;
            case "frames":
                for (int i = int.Parse(words[1]); i > 0; i--)
                    Engine.Frame();
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>Pointer down at from, dragged to to and released there; the UI block stops it.</summary>
    static void Pointer(MonoBehaviour target, Vector2 from, Vector2 to)
    {
        // Drags need img_block active in the hierarchy; with it active, Covered still refuses
        // targets it lies over unless its raycastTarget is off.
        if (target == null || !UIManager.Instance.img_block.gameObject.activeInHierarchy || Covered(target.transform))
        {
            Console.WriteLine("nothing to drag there");
            return;
        }
        // A target lacking one of the three handler interfaces makes its cast throw at that step,
        // which Main reports as an error.
        ExecuteEvents.pointerDownHandler((IPointerDownHandler)target, new PointerEventData { position = from });
        Engine.Frame();
        ExecuteEvents.dragHandler((IDragHandler)target, new PointerEventData { position = to });
        Engine.Frame();
        ExecuteEvents.pointerUpHandler((IPointerUpHandler)target, new PointerEventData { position = to });
        Engine.Frame();
    }

    /// <summary>
    /// Whether img_block, while a raycast target, takes the pointer first: it covers the scene and
    /// what is drawn before it in its panel.
    /// </summary>
    static bool Covered(Transform t)
    {
        var block = UIManager.Instance.img_block.transform;
        if (!block.gameObject.activeInHierarchy || !UIManager.Instance.img_block.raycastTarget)
            return false;
        // Climbs to the ancestor that is a sibling of img_block, or to the root if there is none.
        while (t.parent != null && t.parent != block.parent)
            t = t.parent;
        var order = block.parent.Cast<Transform>().ToList();
        // Reaching the root means the target is outside img_block's panel, like scene items or
        // panel_start, and counts as covered. Otherwise an earlier sibling is covered:
        // panel_ingame holds panel_items 0, btn_begin 1, img_block 2, btn_retry 3, so the tray and
        // Begin are covered and Retry is not.
        return t.parent == null || order.IndexOf(t) < order.IndexOf(block);
    }

    static void Show()
    {
        var ui = UIManager.Instance;
        var levels = Singleton<GameLevelManager>.Instance;
        var panels = new[] { ui.panel_start, ui.panel_ingame, ui.panel_gameover }.Where(p => p.gameObject.activeSelf).Select(p => p.gameObject.name);
        Console.WriteLine($"screen: {string.Join(" ", panels)}; state {levels.CurGameState}, level {levels.CurLevelId}, timeScale {Time.timeScale}, "
            + $"Expand {ui.anim_panel_ingame.GetBool("Expand")}, img_block raycastTarget {ui.img_block.raycastTarget}, canvas matchWidthOrHeight {ui.cs.matchWidthOrHeight}");
        if (!levels.levelController)
            return;
        // Tray ids are read from 0 upward, and the loop stops at the first id with no tray item,
        // so ids after a gap are not shown.
        for (uint i = 0; PlacableManager.Instance.GetUIItemByGUID(i) is UIPlacableItem item; i++)
        {
            var sceneItem = PlacableManager.Instance.GetSceneItemByGUID(i);
            Console.WriteLine($"tray {i}: {(item.transform.localScale.x > 0 ? "shown" : "shrunk")}; {sceneItem.gameObject.name} at {sceneItem.transform.position}");
        }
        var layers = levels.levelController.GetComponent<LayeredScenery>().layers.Select(l => $"{l.layerRoot.gameObject.name} at x {l.layerRoot.position.x:F2}");
        Console.WriteLine("scenery: " + string.Join(", ", layers));
        var hero = levels.levelController.MainPlayer;
        if (hero)
        {
            var animator = hero.GetComponent<Animator>();
            var triggers = new[] { "IsJump", "JumpDown", "JumpEnd" }.Where(animator.GetBool).DefaultIfEmpty("none");
            Console.WriteLine($"hero: at {hero.transform.position}, facing {(hero.IsFacingRight ? "right" : "left")}, triggers {string.Join(" ", triggers)}");
        }
        Console.WriteLine("camera: at " + Camera.main.transform.position);
    }
}
