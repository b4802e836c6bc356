/*
 * Init copies MyDataController.GetPoints() into pointsText as plain digits; nothing here refreshes
 * it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetPointsUI : MonoBehaviour
{
    public Text pointsText;

    public void Init()
    {
        pointsText.text = MyDataController.GetPoints().ToString();
    }
}
