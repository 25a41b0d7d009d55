/*
 * Drives the level lifecycle: it loads a level prefab from Resources by number, updates it each
 * frame and moves between levels. Loading a level parents it under LevelObjectRoot, enters the
 * Editor state with time frozen and fills the placable item list for that level. Completing a
 * level pauses it and starts a coroutine that unloads it, plays the cutscene stored for the next
 * level if there is one, then loads that level. CurGameState is read by other code each frame to
 * choose camera and level behaviour.
 */
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class GameLevelManager : Singleton<GameLevelManager>
{
    //////////////通用关卡管理//可拖拽物品也应该在本类管理
    public const string LevelFilePath = "Levels/Level";

    public Transform LevelObjectRoot;
    [HideInInspector]
    public GameState CurGameState;
    [HideInInspector]
    public LevelController levelController;

    public int MaxLevel = 1;
    public int CurLevelId = 1;
    public PlayableDirector[] cutscenes;

    protected virtual void Awake()
    {
        UIManager.Instance.Init();
        UIManager.Instance.ShowHome();
    }

    //加载控制
    public void GotoNewLevel(int levelId)
    {
        // Numbers above MaxLevel are ignored. Level N loads the resource "Levels/LevelN", e.g. 2
        // loads "Levels/Level2".
        if (levelId > MaxLevel)
            return;

        var level = Resources.Load<GameObject>(LevelFilePath + levelId);
        if (level == null)
        {
            Debug.LogError("CurLevel levelPrefabs is null");
            return;
        }

        var instance = Instantiate(level, Vector3.zero, Quaternion.identity);
        if (instance == null)
        {
            return;
        }
        levelController = instance.GetComponent<LevelController>();
        if (levelController == null)
        {
            Debug.LogError("CurLevel levelcontroller is null");
            return;
        }

        levelController.transform.parent = LevelObjectRoot;
        
        CurGameState = GameState.Editor;
        // Editing happens with game time stopped, so only code using unscaled time, such as the
        // camera easing, keeps moving.
        Time.timeScale = 0f; //编辑模式暂停

        PlacableManager.Instance.InitWithLevel(levelId);

        UIManager.Instance.EnterEditMode();
    }

    protected virtual void Update()
    {
        // The current state is passed each frame, so the level controller picks its own per-state
        // behaviour.
        if(levelController!=null)
            levelController.UpdateLogic(CurGameState);
    }

    //完成当前关卡
    public void CompleteCurLevel()
    {
        PauseLevel();
        StartCoroutine(TryMoveToNextLevel());
        Debug.LogError("completeLevel");
    }

    public void BeginFirstLevel()
    {
        // Stepping back one lets the coroutine's increment land on CurLevelId itself, e.g. 1
        // becomes 0 and then 1 again, so the first level also gets its cutscene check.
        CurLevelId--;
        StartCoroutine(TryMoveToNextLevel());
    }

    public IEnumerator TryMoveToNextLevel()
    {
        if (CurLevelId >= MaxLevel)//和后面嵌套cutscene冲突，有相同LevelId的cutscene会无法播放
            yield break;

        //destroy之前关卡
        //巨大的Bug这里的destroy会延时 所以不能放在Gotonewlevel之后 就算不放在后面 也要补充Nullptr判定 否则就触发LevelCtrl需要为非空
        UnloadLevel();
        
        // cutscenes[N - 1] belongs to level N. A missing array, an array that is too short or a
        // null slot loads the level directly.
        CurLevelId++;
        //检测下一关是否存在cutscene
        if(cutscenes==null||cutscenes.Length<CurLevelId||cutscenes[CurLevelId-1]==null)
        {
            //不存在cutscene 直接加载新关卡
            GotoNewLevel(CurLevelId);
            yield break;
        }
        // The in-game panel is hidden during the cutscene and shown again once the director stops
        // playing.
        UIManager.Instance.panel_ingame.gameObject.SetActive(false);
        //实例化cutscene
        PlayableDirector director = Instantiate(cutscenes[CurLevelId-1]);
        //等待cutscene执行完毕 
        director.Play();
        // Polls once per frame until the director leaves the Playing state.
        while(director.state == PlayState.Playing)
        {
            yield return null;
        }
        //实例化的cutscene应该destroy
        Destroy(director.gameObject);
        //打开游戏界面
        UIManager.Instance.panel_ingame.gameObject.SetActive(true);
        //加载新关卡
        GotoNewLevel(CurLevelId);        
    }


    //玩家死亡监听
    public void PlayerDied()
    {
        PauseLevel();
        UIManager.Instance.ShowGameOver();

        Debug.LogError("PlayerDied");
    }

    //暂停当前关卡控制内容 除了主角
    public virtual void PauseLevel()
    {
        // NONE is neither RUN nor Editor, so the camera leaves both follow mode and drag mode.
        CurGameState = GameState.NONE;

        if (levelController != null)
        {
            levelController.PauseLevel();
        }
    }

    //重置当前关卡
    public void ResetLevel()
    {
        // Unloads and then reloads the same CurLevelId. The old objects are only destroyed at
        // frame end, after the new level has already been instantiated.
        UnloadLevel();
        GotoNewLevel(CurLevelId);
    }

    //释放当前关卡下所有物品
    public void UnloadLevel()
    {
        PauseLevel();
        //destroy掉毁掉的物体排队的处理GameObject
        if (levelController != null && levelController.MainPlayer)
        {
            Destroy(levelController.MainPlayer.gameObject);
        }

        //destroy掉道具
        foreach (Transform item in LevelObjectRoot)
        {
            Destroy(item.gameObject);
        }
    }
}
