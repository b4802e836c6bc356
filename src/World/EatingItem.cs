/*
 * Being eaten removes the item once the current frame ends.
 */
using UnityEngine;

public class EatingItem : MonoBehaviour
{
    public void Eaten()
    {
        Destroy(gameObject);
    }
}
