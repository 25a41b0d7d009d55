/*
 * Lazily created plain singleton, not a component. It builds the main UI from a Resources prefab
 * under the GameManager canvas, caches its panels and buttons by child path, and routes button
 * clicks to the sound and level managers. Init must run before any Show or click method, because
 * those use the cached references. Each Show method leaves exactly one of the start, in-game and
 * game-over panels active. Edit mode freezes time and stops img_block from catching pointer input.
 * Leaving edit mode reinitializes the level, sets RUN and restores time.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UIManager
{
    public const string InterfaceBg = "interface";
    public const string GameBg = "main";
    public const string ButtonEffect = "button";


    static UIManager m_instance;
    public static UIManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UIManager();
            }
            return m_instance;
        }
    }

    public Button btn_start;
    public Button btn_retry;
    public Button btn_home;
    public Button btn_retry_ingame;
    public Button btn_beginlevel;
    public Animator anim_panel_ingame;

    public CanvasScaler cs;

    public RectTransform panel_itemlist;
    public RectTransform panel_ingame;
    public RectTransform panel_start;
    public RectTransform panel_gameover;

    public Image img_block;

    Camera m_camera;
    /// <summary>
    /// Converts screen pixels to canvas units as the scaler matches: by width at 0, e.g. reference
    /// width 1920 on a 960-pixel screen gives 2, by height at 1.
    /// </summary>
    public float canvasScreenScale
    {
        get
        {
            // Blending the base-2 logs and then raising 2 to the result gives a geometric mix. For
            // example, with ratios 2 and 0.5 at match 0.5 the logs are 1 and -1, and the result is
            // 2^0 = 1 rather than the arithmetic 1.25.
            return Mathf.Pow(2, Mathf.Lerp(Mathf.Log(cs.referenceResolution.x / Screen.width, 2), Mathf.Log(cs.referenceResolution.y / Screen.height, 2), cs.matchWidthOrHeight));
        }
    }

    /// <summary>
    /// Canvas units per world unit: canvas height over the camera's visible height, e.g. 1080 /
    /// (5 * 2) = 108.
    /// </summary>
    public float canvasUnitScale
    {
        get
        {
            // Reads Camera.main on every call rather than the cached m_camera, and relies on
            // orthographicSize, so it assumes an orthographic main camera.
            return Screen.height * canvasScreenScale / Camera.main.orthographicSize / 2;
        }
    }

    public void Init()
    {
        // The hierarchy path and the child names below must match the scene and the prefab. A
        // missing canvas throws here, and a missing button leaves a null that throws at its
        // AddListener call.
        cs = GameObject.Find("GameManager/Canvas").GetComponent<CanvasScaler>();
        m_camera = Camera.main;

        // Each Init call instantiates a fresh ui_main and rebinds every cached reference to it.
        GameObject ui_main = GameObject.Instantiate(Resources.Load<GameObject>("UI/ui_main"), cs.transform);
        ui_main.name = "ui_main";

        panel_ingame = ui_main.transform.Find("panel_ingame") as RectTransform;
        panel_start = ui_main.transform.Find("panel_start") as RectTransform;
        panel_gameover = ui_main.transform.Find("panel_gameover") as RectTransform;

        anim_panel_ingame = ui_main.transform.Find("panel_ingame")?.GetComponent<Animator>();
        // panel_items is found under the animator's object, which is panel_ingame itself.
        panel_itemlist = anim_panel_ingame.transform.Find("panel_items") as RectTransform;

        btn_start = ui_main.transform.Find("panel_start/btn_start")?.GetComponent<Button>();
        btn_retry = ui_main.transform.Find("panel_gameover/btn_retry")?.GetComponent<Button>();
        btn_home = ui_main.transform.Find("panel_gameover/btn_home")?.GetComponent<Button>();

        btn_beginlevel = ui_main.transform.Find("panel_ingame/btn_begin")?.GetComponent<Button>();
        btn_retry_ingame = ui_main.transform.Find("panel_ingame/btn_retry")?.GetComponent<Button>();

        img_block = ui_main.transform.Find("panel_ingame/img_block")?.GetComponent<Image>();

        btn_start.onClick.AddListener(OnClick_btn_start);
        btn_retry.onClick.AddListener(OnClick_btn_retry);
        btn_home.onClick.AddListener(OnClick_btn_home);

        btn_beginlevel.onClick.AddListener(OnClick_btn_beginlevel);
        btn_retry_ingame.onClick.AddListener(OnClick_btn_retry_ingame);
    }

    public void ShowHome()
    {
        // Only the home screen switches the music here; the game track starts from the start
        // button.
        Singleton<GameSoundManager>.Instance.PlayBg(InterfaceBg);
        panel_start.gameObject.SetActive(true);
        panel_ingame.gameObject.SetActive(false);
        panel_gameover.gameObject.SetActive(false);
    }

    public void ShowInGame()
    {
        panel_start.gameObject.SetActive(false);
        panel_ingame.gameObject.SetActive(true);
        panel_gameover.gameObject.SetActive(false);
    }

    public void ShowGameOver()
    {
        panel_start.gameObject.SetActive(false);
        panel_ingame.gameObject.SetActive(false);
        panel_gameover.gameObject.SetActive(true);
    }

    public void OnClick_btn_start()
    {
        Singleton<GameSoundManager>.Instance.PlayEffect(ButtonEffect);
        Singleton<GameSoundManager>.Instance.PlayBg(GameBg);

        ShowInGame();
        Singleton<GameLevelManager>.Instance.BeginFirstLevel();
    }

    public void OnClick_btn_retry()
    {
        Singleton<GameSoundManager>.Instance.PlayEffect(ButtonEffect);

        // Unlike the in-game retry below, the game-over retry also switches the panels back to
        // in-game before resetting the level.
        ShowInGame();
        Singleton<GameLevelManager>.Instance.ResetLevel();
    }

    public void OnClick_btn_retry_ingame()
    {
        Singleton<GameSoundManager>.Instance.PlayEffect(ButtonEffect);

        Singleton<GameLevelManager>.Instance.ResetLevel();
    }

    public void OnClick_btn_home()
    {
        // 音效
        Singleton<GameSoundManager>.Instance.PlayEffect(ButtonEffect);

        // 卸载关卡
        Singleton<GameLevelManager>.Instance.UnloadLevel();

        // UI
        ShowHome();
    }

    public void OnClick_btn_beginlevel()
    {
        Singleton<GameSoundManager>.Instance.PlayEffect(ButtonEffect);

        LeaveEditMode();
    }

    public void OnClick_btn_switch()
    {

    }

    public void EnterEditMode()
    {
        // Expand is a bool parameter on panel_ingame's Animator; it is set true here and false in
        // LeaveEditMode.
        anim_panel_ingame.SetBool("Expand", true);
        // Leaving RUN also makes LevelController.UpdateLogic stop driving the player and makes
        // PlayerLevelBounds ignore bounds, since both act only in RUN. Setting timeScale to 0
        // below also halts physics steps, which freezes the player and the trigger zones while
        // editing.
        Singleton<GameLevelManager>.Instance.CurGameState = GameState.Editor;

        // 时间暂停
        Time.timeScale = 0;
        // 关闭 UI block
        img_block.raycastTarget = false;
    }

    public void LeaveEditMode()
    {
        anim_panel_ingame.SetBool("Expand", false);

        // 重置关卡
        Singleton<GameLevelManager>.Instance.levelController.InitLevel();

        // InitLevel runs first, so when the state becomes RUN a new player has already been
        // spawned at StartPoint and its input manager is set.
        Singleton<GameLevelManager>.Instance.CurGameState = GameState.RUN;

        // 恢复时间
        Time.timeScale = 1;
        // 打开 UI block
        img_block.raycastTarget = true;
    }

}
