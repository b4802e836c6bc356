using UnityEngine;
using UnityEngine.UI;

public class QuestController : MonoBehaviour
{
    public int enemyPlacementQuest;
    public string[] questTitles;
    public Text questText;

    /// <summary>
    /// The next quest's index is the number of quests completed so far.
    /// </summary>
    public int GetNextQuestIndex()
    {
        return MyDataController.GetCompletedQuests();
    }

    /// <summary>
    /// Shows the next quest's title, or nothing once every quest is completed.
    /// </summary>
    public void Init()
    {
        int index = GetNextQuestIndex();
        questText.text = index < questTitles.Length ? questTitles[index] : "";
    }
}
