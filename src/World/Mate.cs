/*
 * Once activated, trails the player: while farther than followDistance, it moves at speed toward a
 * point on its own side of the player. MateFound reports the first meeting and saves it.
 */
using UnityEngine;

public class Mate : MonoBehaviour
{
    public float speed;
    public float followDistance;

    private Transform player;

    void Update()
    {
        if (player != null)
        {
            Vector3 offset = transform.position - player.position;
            if (offset.magnitude > followDistance)
            {
                // The target lies followDistance from the player on the line toward the mate: from
                // 10 away with followDistance 3, it heads for the point 3 from the player.
                Vector3 followPos = player.position + offset.normalized * followDistance;
                transform.position = Vector3.MoveTowards(transform.position, followPos, speed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// True only the first time the mate is ever found; that is saved.
    /// </summary>
    public bool MateFound(Transform player)
    {
        if (!MyDataController.IsMateFound())
        {
            MyDataController.SetMateFound();
            return true;
        }

        return false;
    }

    public void Activate(Transform player)
    {
        this.player = player;
    }
}
