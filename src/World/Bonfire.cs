/*
 * Lighting switches the fire object on; calling it again changes nothing.
 */
using UnityEngine;

public class Bonfire : MonoBehaviour
{
    public GameObject fireObj;

    public void LightUp()
    {
        fireObj.SetActive(true);
    }
}
