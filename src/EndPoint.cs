/*
 * Trigger zone that asks the level manager to complete the current level when a collider with
 * GameMainPlayer enters it.
 */
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(  BoxCollider2D))]
public class EndPoint : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameMainPlayer player = collision.GetComponent<GameMainPlayer>();

        if (player != null)
        {
            Singleton<GameLevelManager>.Instance.CompleteCurLevel();
        }
    }
}
