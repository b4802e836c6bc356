/*
 * Spawns a ring of enemies around the player after a delay and sets each one moving toward the
 * player. ScheduleAmbush stores the player and queues Ambush by name.
 */
using UnityEngine;

public class AmbushController : MonoBehaviour
{
    public EnemyController enemyPrefab;
    public int enemyCount;
    public float delay;
    public float distance;

    private Transform player;

    /// <summary>
    /// Called by name through Invoke from ScheduleAmbush.
    /// </summary>
    private void Ambush()
    {
        for (int i = 0; i < enemyCount; i++)
        {
            // With 4 enemies the angles are 0, 90, 180 and 270 degrees. If enemyCount is 0 the
            // loop body never runs, so the division is never reached.
            float angle = i * 2 * Mathf.PI / enemyCount;
            Vector3 position = player.position + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * distance;
            EnemyController enemy = Instantiate(enemyPrefab, position, enemyPrefab.transform.rotation);
            enemy.Attack(player);
        }
    }

    public void ScheduleAmbush(Transform player)
    {
        this.player = player;
        Invoke("Ambush", delay);
    }
}
