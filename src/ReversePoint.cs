/*
 * Trigger zone that reverses the player's direction once per entry. isAbleTrigger blocks repeat
 * reversals until a collider leaves.
 */
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(  BoxCollider2D))]
public class ReversePoint : MonoBehaviour
{
    private bool isAbleTrigger = true;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameMainPlayer player = collision.GetComponent<GameMainPlayer>();
        if (player != null && isAbleTrigger)
        {
            isAbleTrigger = false;
            player.ReverseDir();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any collider leaving re-arms the trigger, not only the player.
        isAbleTrigger = true;
    }
}
