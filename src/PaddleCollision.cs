/*
 * Forwards 2D collisions that have contacts, and trigger entries, on this object to
 * Paddle.Instance.on_collision, flagging which kind arrived.
 */
using UnityEngine;

public class PaddleCollision : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision == null || collision.contacts == null || collision.contacts.Length == 0)
        {
            return;
        }
        Paddle.Instance.on_collision(collision.gameObject, false); // isTrigger false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Paddle.Instance.on_collision(other.gameObject, true);
    }
}
