/*
 * Trigger zone that calls the level manager's PlayerDied when a collider with a GameMainPlayer
 * component enters it.
 */
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(  BoxCollider2D))]
public class DiedPoint : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameMainPlayer player = collision.GetComponent<GameMainPlayer>();

        if (player != null)
        {
            Singleton<GameLevelManager>.Instance.PlayerDied();
        }
    }
}
