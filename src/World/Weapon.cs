/*
 * Picking it up saves the unlock, tells GameController, then removes the weapon.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public void PickUp()
    {
        MyDataController.UnlockWeapon();
        GameController.SharedController().UnlockWeapon();
        Destroy(gameObject);
    }
}
