/*
 * Trigger zone that lifts the player. On entry, and on each physics step while the player stays
 * inside, the player's move is zeroed and its transform is shifted up by upSpeed. The lift is
 * therefore applied per physics step rather than per second, and colliders without GameMainPlayer
 * are ignored.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

[RequireComponent(typeof(  BoxCollider2D))]
public class GameElevator : MonoBehaviour
{

    public   BoxCollider2D boxCollider2D;
    public float upSpeed=   0.3f;    // 垂直速度


    protected virtual void Start()
    {
        boxCollider2D = GetComponent<  BoxCollider2D>();
    }

    protected virtual void OnTriggerEnter2D(  Collider2D collider)
    {
        GameMainPlayer character = collider.GetComponent<GameMainPlayer>();

        if (character == null)
        {
            return;
        }

        // 垂直方向的弹起速度
        character.SetMove(0, 0);
        // Translate moves the transform directly along its own up axis and does not set a
        // velocity, so with 0.3 and fifty physics steps a second the player rises about 15 units
        // per second.
        character.transform.Translate(0, upSpeed, 0);
    }

    protected virtual   void OnTriggerStay2D(  Collider2D collider)
    {
        GameMainPlayer character = collider.GetComponent<GameMainPlayer>();

        if (character == null)
        {
            return;
        }

        // 垂直方向的弹起速度
        character.SetMove(0, 0);
        character.transform.Translate(0, upSpeed, 0);
    }

    protected virtual void OnTriggerExit2D(  Collider2D collider)
    {
        GameMainPlayer character = collider.GetComponent<GameMainPlayer>();

        if (character == null)
        {
            return;
        }
    }
}
