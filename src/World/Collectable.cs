/*
 * Picking it up removes the object once the current frame ends.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public void PickUp()
    {
        Destroy(gameObject);
    }
}
