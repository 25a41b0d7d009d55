/*
 * Lazily created singleton that builds the draggable items for a level. For each item id in that
 * level's config, it instantiates the item's prefab off-screen under the prop root and clones the
 * hidden UI template into the scroll list, then links the two. Each pair is kept as an entity
 * whose guid is its index in the list. Loading another level's items destroys all previous pairs
 * first. The constructor finds scene objects by fixed hierarchy paths and gives the main camera a
 * 2D physics raycaster so pointer events reach item sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlacableManager
{
    public struct PlacableEntity
    {
        public uint guid;
        public PlacableItem sceneObj;
        public UIPlacableItem uiObj;
    }

    private static PlacableManager m_instance;

    /// <summary>
    /// Built on first access, so Camera.main and the named scene objects must exist by then.
    /// </summary>
    public static PlacableManager Instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = new PlacableManager();
            }
            return m_instance;
        }
    }

    private PlacableItemList m_config;
    private List<PlacableEntity> m_placableEntities = new List<PlacableEntity>();

    private Camera m_camera;
    private Transform m_uiListRoot;
    private Transform m_uiItemTemplate;
    private Transform m_propRoot;

    private RectTransform m_listArea;
    public Image img_drag;

    private PlacableManager()
    {
        m_camera = Camera.main;
        // Physics2DRaycaster is what lets the event system send pointer events to the colliders of
        // placed sprites.
        if (!m_camera.gameObject.GetComponent<Physics2DRaycaster>())
        {
            m_camera.gameObject.AddComponent<Physics2DRaycaster>();
        }

        //load config
        m_config = Resources.Load<PlacableItemList>("ItemList");
        // A missing asset leaves m_config null, and the lookups below treat that as having no
        // items.
        if (m_config && !m_config.TryParseLevelConfig())
        {
            Debug.LogError("level placable error!");
        }

        //find PropObject
        m_propRoot = GameObject.Find("GameManager/PropObjectRoot")?.transform;

        //find ui
        var ui_gameplay = GameObject.Find("GameManager/Canvas/ui_main/panel_ingame")?.transform;
        if (ui_gameplay)
        {
            m_listArea = ui_gameplay.Find("panel_items/Scroll View") as RectTransform;
            m_uiListRoot = m_listArea?.Find("Viewport/Content")?.transform;
            if (m_uiListRoot)
            {
                m_uiItemTemplate = m_uiListRoot.Find("item_template");
                if (m_uiItemTemplate)
                {
                    // The template stays hidden, and only its clones are shown.
                    m_uiItemTemplate.gameObject.SetActive(false);
                }
            }
            //others
            img_drag = ui_gameplay.Find("img_drag")?.GetComponent<Image>();
        }
        if (m_uiListRoot == null || m_uiItemTemplate == null)
        {// continue
            Debug.LogWarning("ui not completed!");
        }
    }

    public PlacableItemDesc GetItemConfigByID(uint id)
    {
        if (m_config == null || m_config.items == null)
            return null;

        // Linear search that returns the first match, so duplicate ids resolve to the earliest
        // entry.
        foreach(var i in m_config.items)
        {
            if (i.id == id)
                return i;
        }
        return null;
    }

    public PlacableItem GetSceneItemByGUID(uint guid)
    {
        foreach(var i in m_placableEntities)
        {
            if (i.guid == guid)
                return i.sceneObj;
        }
        return null;
    }

    public UIPlacableItem GetUIItemByGUID(uint guid)
    {
        foreach (var i in m_placableEntities)
        {
            if (i.guid == guid)
                return i.uiObj;
        }
        return null;
    }

    public void InitWithLevel(int level)
    {
        if (m_config)
        {
            // Only the first config for the level is used. A level with no config leaves the
            // current entities untouched.
            foreach (var i in m_config.levelConfig)
            {
                if (i != null && i.level == level)
                {
                    InitWithItems(i.placables);
                    break;
                }
            }
        }
    }

    public void InitWithItems(uint[] ids)//will create ui and creatobj
    {
        ClearEntities();
        if (ids == null)
            return;
        // Ids with no catalogue entry are skipped, and a repeated id creates one pair per
        // occurrence.
        foreach(var i in ids)
        {
            var config = GetItemConfigByID(i);
            if (config != null)
            {
                AddEntity(config);
            }
        }
    }

    void ClearEntities()
    {
        foreach(var i in m_placableEntities)
        {
            if(i.sceneObj)
                UnityEngine.Object.Destroy(i.sceneObj.gameObject);
            if(i.uiObj)
                UnityEngine.Object.Destroy(i.uiObj.gameObject);
        }
        m_placableEntities.Clear();
    }

    void AddEntity(PlacableItemDesc config)
    {
        GameObject sceneObj = null;
        if (config.prefab)
        {
            sceneObj = UnityEngine.Object.Instantiate<GameObject>(config.prefab, m_propRoot);
            if (sceneObj.GetComponent<PlacableItem>() == null)
            {
                sceneObj.AddComponent<PlacableItem>();
            }
            // Parked far off-screen until it is dragged into place.
            sceneObj.transform.position = new Vector3(2000, 2000);
            // Adding PlacableItem brings its required SpriteRenderer along. Order 10 draws the
            // item above sprites with a lower order.
            sceneObj.GetComponent<SpriteRenderer>().sortingOrder = 10;
        }

        var uiObj = UnityEngine.Object.Instantiate(m_uiItemTemplate.gameObject, m_uiListRoot);
        uiObj.SetActive(true);
        var uiItemComponent = uiObj.GetComponent<UIPlacableItem>();
        if (uiItemComponent)
        {
            uiItemComponent.sprite = config.icon;
            uiItemComponent.Setup(config, sceneObj);
            // Linking both ways lets either the sprite or the list entry drive the same drag.
            sceneObj?.GetComponent<PlacableItem>().Setup(uiItemComponent);
        }
        
        // Guids are list positions at creation and restart at 0 after each clear, so they are
        // unique only within one level.
        var guid = (uint)m_placableEntities.Count;
        var item = new PlacableEntity()
        {
            guid = guid,
            sceneObj = sceneObj?.GetComponent<PlacableItem>(),
            uiObj = uiItemComponent,
        };
        m_placableEntities.Add(item);
    }


    public bool IsInUIArea(Vector3 pos)//l2wP result
    {
        // Treats a position as over the item list when its y, scaled by canvasScreenScale, is no
        // higher than the list area's height.
        return pos.y * UIManager.Instance.canvasScreenScale <= Mathf.Abs(m_listArea.rect.height);
    }

}
