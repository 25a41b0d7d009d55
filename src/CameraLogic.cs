/*
 * Each frame, picks a pivot for an orthographic camera, clamps the view to the level bounds and
 * eases the camera toward that target. In RUN state the pivot follows the main player. In Editor
 * state a single touch drags the view, unless an item is being dragged, and the drag is measured
 * from the clamped target saved when the touch began. The clamped target is kept in
 * lastClampedPos, so later drags and idle editor frames start from it. The easing uses unscaled
 * time, so it keeps running while the editor has timeScale at zero.
 */
using MoreMountains.Tools;
using UnityEngine;

public class CameraLogic : MonoBehaviour
{
    private Camera m_camera;

    private Vector3 touchDelta;
    private Vector3 touchBegin;
    private Vector3 touchBeginCamPos;
    private Vector3 lastClampedPos;
    public int offset = 140;
    public float speed = 10;

    void Start()
    {
        m_camera = GetComponent<Camera>();
    }

    void Update()
    {
        // z = -10 keeps the camera in front of the 2D scene along its view axis.
        Vector3 next = new Vector3(0, 0, -10);
        Vector3 pivot = Vector3.zero;
        // Converts the item panel's height from canvas units to world units, e.g. (140 + 0) / 108
        // ≈ 1.3.
        float uiHeight = (offset + UIManager.Instance.panel_itemlist.anchoredPosition.y) / UIManager.Instance.canvasUnitScale;
        // In any other state the pivot stays at the origin before clamping.
        if (Singleton<GameLevelManager>.Instance.CurGameState == GameState.RUN)
        {
            //对准主角
            var player = Singleton<GameLevelManager>.Instance.levelController.MainPlayer.transform;
            pivot = player.position;
        }
        else if (Singleton<GameLevelManager>.Instance.CurGameState == GameState.Editor) 
        {
            //拖拽目前视角
            if (!UIPlacableItem.isDragging && Input.touchCount > 0)
            {
                // Only the first touch drives the drag, and any other touches are ignored.
                Touch tc = Input.GetTouch(0);
                if (tc.phase == TouchPhase.Began)
                {
                    touchBegin = tc.position;
                    // Starting from the last clamped target rather than the raw camera position
                    // means a drag never begins from a point outside the level.
                    touchBeginCamPos = lastClampedPos;
                    touchDelta = Vector3.zero;
                }
                if(tc.phase == TouchPhase.Ended)
                {
                    pivot = lastClampedPos;
                }
                if (tc.phase == TouchPhase.Moved)
                {
                    touchDelta = (Vector3)tc.position - touchBegin;
                }
                // Converts pixels to world units: the view is 2 × orthographicSize tall over
                // Screen.height pixels, e.g. size 5 on a 1080-pixel screen gives 10 / 1080 ≈
                // 0.0093 units per pixel. The minus makes the scene follow the finger.
                pivot = touchBeginCamPos - touchDelta * 2 * m_camera.orthographicSize / Screen.height;
            }
            else
            {
                pivot = lastClampedPos;
            }
        }

        // Without a loaded level there are no bounds to clamp against, so the camera is left where
        // it is.
        if (Singleton<GameLevelManager>.Instance.levelController == null)
            return;

        var levelBounds= Singleton<GameLevelManager>.Instance.levelController.LevelBounds;
        float left = levelBounds.center.x - levelBounds.extents.x;
        float right = levelBounds.center.x + levelBounds.extents.x;
        float top = levelBounds.center.y + levelBounds.extents.y;
        // Bottom is then lowered by uiHeight so the level's lower edge can sit above the item
        // panel.
        float bottom = levelBounds .center.y - levelBounds.extents.y;
        //除去UI和高度
        bottom -= uiHeight;
        
        //镜头目前边界
        float currLeft = pivot.x - m_camera.orthographicSize * Screen.width / Screen.height;
        // Half the view width is orthographicSize times the screen aspect ratio, e.g. 5 × 1920 /
        // 1080 ≈ 8.9 units.
        float currRight = pivot.x + m_camera.orthographicSize * Screen.width / Screen.height;
        float currTop = pivot.y + m_camera.orthographicSize;
        float currBottom = pivot.y - m_camera.orthographicSize;

        next.x += pivot.x;
        next.y += pivot.y;

        //判定溢出 相机目前边界超出场景范围 相机只能偏移
        if (currLeft < left)
            next.x += left - currLeft;

        if (currRight > right)
            next.x -= currRight - right;

        if (currTop > top)
            next.y -= currTop - top;

        if (currBottom < bottom)
            next.y += bottom - currBottom;

        // Stored before easing, so drags and idle editor frames reuse the clamped target rather
        // than the lagging camera position.
        lastClampedPos = next;
        //为了移动平滑线增加插值
        transform.position += (next - transform.position) * speed * Time.unscaledDeltaTime;
    }
}
