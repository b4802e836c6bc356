using UnityEngine;

public class LocalEnemyGenerator : MonoBehaviour
{
    public EnemyController[] enemyPrefabs;
    public float radius;

    /// <summary>
    /// One enemy per prefab, spread evenly on a circle of radius around the player.
    /// </summary>
    public void Init(Transform player)
    {
        for (int i = 0; i < enemyPrefabs.Length; i++)
        {
            float angle = i * 2 * Mathf.PI / enemyPrefabs.Length;
            Vector3 position = player.position + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius;
            Instantiate(enemyPrefabs[i], position, enemyPrefabs[i].transform.rotation);
        }
    }
}
