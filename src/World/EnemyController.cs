using UnityEngine;

/// <summary>
/// At zero health it dies, stops moving and is tagged so the player can eat it.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public int health;
    public float speed;

    private const string eatEnemyTag = "EatEnemy";

    private bool isDead;
    private Transform target;

    void Update()
    {
        if (!isDead && target != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }
    }

    public void Attack(Transform target)
    {
        this.target = target;
    }

    public void ApplyDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            isDead = true;
            gameObject.tag = eatEnemyTag;
        }
    }

    public void Eaten()
    {
        Destroy(gameObject);
    }
}
