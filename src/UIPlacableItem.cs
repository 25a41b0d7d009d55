/*
 * List icon that the user drags to place a linked scene object. Pressing it parks the scene object
 * far away and shows a shared drag icon, sized to match the object in the world. While dragging,
 * the list entry collapses out of its layout when the pointer leaves the UI area and returns when
 * the pointer comes back. Releasing outside the UI area moves the object to the pointer's world
 * position, and releasing inside leaves it parked. The static isDragging flag stays true from
 * press until release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPlacableItem : Image, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public static bool isDragging = false;
    PlacableItemDesc m_config;

    GameObject m_sceneItem;

    uint m_guid;
    bool m_lastInUI;            //最后展示的位置 true在UI上，false在场景中

    LayoutElement m_le;

    Camera m_camera;
    protected override void Start()
    {
        m_le = GetComponent<LayoutElement>();
        m_camera = Camera.main;

    }

    public void Setup(PlacableItemDesc config, GameObject sceneItem)
    {
        m_config = config;
        m_sceneItem = sceneItem;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Image can_dragIcon = PlacableManager.Instance.img_drag;
        if (can_dragIcon)
        {
            // 显示可拖动的icon
            can_dragIcon.gameObject.SetActive(true);
            can_dragIcon.sprite = m_config.icon;

            // Sprite pixels divided by pixels-per-unit gives world units, and canvasUnitScale
            // converts those to canvas units, scaled per axis by the object's world scale plus 10
            // percent. For example, 100 px at 100 ppu, 108 units per world unit and scale 1 gives
            // 118.8.
            can_dragIcon.rectTransform.sizeDelta = can_dragIcon.sprite.rect.size / can_dragIcon.sprite.pixelsPerUnit * UIManager.Instance.canvasUnitScale * (m_sceneItem ? m_sceneItem.transform.lossyScale : Vector3.one) * 1.1f;

            // Converts the pointer's screen pixels to canvas units.
            can_dragIcon.rectTransform.anchoredPosition = eventData.position * UIManager.Instance.canvasScreenScale;
        }

        if (PlacableManager.Instance.IsInUIArea(eventData.position))
        {
            //表现在UI上
            if (!m_lastInUI)
            {
                // 职级移动至UI，设置布局属性
                OnSceneToUI();
            }
            m_lastInUI = true;
        }
        else
        {
            //表现在UI外
            if (m_lastInUI)
            {
                OnUIToScene();
            }
            m_lastInUI = false;
        }
        isDragging = true;
        eventData.Use();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The press starts with the entry treated as in the UI, so the OnDrag call below collapses
        // it only if the pointer is already outside.
        m_lastInUI = true;
        if (m_sceneItem)
            m_sceneItem.transform.position = new Vector3(2000, 2000);
        OnDrag(eventData);

        isDragging = true;
        eventData.Use();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Image can_dragIcon = PlacableManager.Instance.img_drag;
        if (can_dragIcon)
        {
            // 隐藏可拖动的icon
            can_dragIcon.gameObject.SetActive(false);
        }

        if (m_sceneItem && !PlacableManager.Instance.IsInUIArea(eventData.position))
        {
            //放场景中位置
            Vector3 worldPos = m_camera.ScreenToWorldPoint(eventData.position);

            // Keeps the object's own z, because the camera's conversion yields a z tied to the
            // camera.
            m_sceneItem.transform.position = new Vector3(worldPos.x, worldPos.y, m_sceneItem.transform.position.z);
        }

        isDragging = false;
        eventData.Use();
    }

    void OnSceneToUI()
    {
        m_le.ignoreLayout = false;
        transform.localScale = new Vector3(1, 1, 1);
        SetLayoutDirty();

    }

    void OnUIToScene()
    {
        m_le.ignoreLayout = true;
        // Zero scale hides the entry while ignoreLayout lets the list close the gap; OnSceneToUI
        // restores both.
        transform.localScale = new Vector3(0, 0, 0);
        SetLayoutDirty();
    }
}
