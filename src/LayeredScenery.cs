/*
 * Shifts each scenery layer sideways as the camera scrolls across the level, which gives a
 * parallax look.
 */
using UnityEngine;

[RequireComponent(typeof(LevelController))]
public class LayeredScenery : MonoBehaviour
{
    public LayerInfo[] layers;

    private LevelController m_levelController;
    private Camera m_camera;
    private Bounds m_levelBounds;

    void Start()
    {
        m_levelController = GetComponent<LevelController>();
        // Bounds are read once at Start, so later changes to LevelBounds are not seen.
        m_levelBounds = m_levelController.LevelBounds;
        m_camera = Camera.main;
    }

    void Update()
    {
        float cameraViewLeft = m_levelBounds.center.x - m_levelBounds.extents.x + m_camera.orthographicSize * Screen.width / Screen.height;
        float cameraViewRight = m_levelBounds.center.x + m_levelBounds.extents.x - m_camera.orthographicSize * Screen.width / Screen.height;

        // 0 when the camera is at the leftmost point where its view still fits the level, 1 at the
        // rightmost. E.g. at 0.5 with layerScale 1.5 and a 20-unit-wide level, the layer moves to
        // x = -0.5 × 0.5 × 20 = -5. A scale of 1 leaves the layer at 0.
        var scrolledLeftRate = (m_camera.transform.position.x - cameraViewLeft) / (cameraViewRight - cameraViewLeft);

        if (layers != null)
        {
            foreach (var layer in layers)
            {
                if (layer.layerRoot != null)
                {
                    layer.layerRoot.transform.position = new Vector3(-scrolledLeftRate * (layer.layerScale - 1) * m_levelBounds.size.x, 0, 0);
                }
            }
        }
    }
}

[System.Serializable]
public class LayerInfo
{
    public Transform layerRoot;
    [Range(0.5f, 2)]
    public float layerScale = 1;
}
