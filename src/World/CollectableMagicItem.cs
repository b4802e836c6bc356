/*
 * Collecting applies its magic and damage to the scene's PlayerController, then removes the item.
 */
using UnityEngine;

public class CollectableMagicItem : MonoBehaviour
{
    public MagicType magicType;
    public float damage;

    public void Collect()
    {
        FindObjectOfType<PlayerController>().ApplyMagic(magicType, damage);
        Destroy(gameObject);
    }
}
