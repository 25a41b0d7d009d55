/*
 * Once at start, makes the canvas scale by height on screens wider than 16:9. Otherwise the
 * scaler's own match setting is kept.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 如果设备宽高大于16:9 那么匹配Height为参考，否则匹配width为参考
/// </summary>
[RequireComponent(typeof(CanvasScaler))]
public class UIResolutionAdaptation : MonoBehaviour {

    public const float StandardRatio = 16f / 9;

    void Start() {
        var scaler = GetComponent<CanvasScaler>();
        
        //以宽的正常效果来看 如果当前窗口宽高比大于16:9
        float ratio = 1.0f * Screen.width / Screen.height;
        // E.g. a 2340 × 1080 screen gives about 2.17, which is above 16 / 9 ≈ 1.78.
        if (ratio > StandardRatio) {
            scaler.matchWidthOrHeight = 1.0f;
        }
    }
}
