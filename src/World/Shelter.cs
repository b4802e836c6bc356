/*
 * The group shows only once unlocked. The unlock is saved under shelterNumber, so it carries over
 * to later runs.
 */
using UnityEngine;

public class Shelter : MonoBehaviour
{
    public int shelterNumber;
    public Transform[] standingPointsTransforms;
    public GameObject group;

    public void Init()
    {
        group.SetActive(MyDataController.IsShelterGroupUnlocked(shelterNumber));
    }

    public void UnlockGroup()
    {
        MyDataController.UnlockShelterGroup(shelterNumber);
        group.SetActive(true);
    }
}
