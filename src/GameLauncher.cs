/*
 * Keeps this object alive across scene loads from its first frame.
 */
using UnityEngine;

public class GameLauncher : MonoBehaviour
{
    void Start()
    {
        // 初始化逻辑
        DontDestroyOnLoad(gameObject);    
    }
}
