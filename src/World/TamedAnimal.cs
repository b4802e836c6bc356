/*
 * Shows this animal's popups through GameController: a mushroom request, or a ride offer whose
 * button rides this animal when riding it is unlocked in saved data.
 */
using UnityEngine;

public class TamedAnimal : MonoBehaviour
{
    public int number;

    private const string mushroomMessage = "Bring me a mushroom!";
    private const string askMessage = "Do you want to ride me?";
    private const string lockedMessage = "Riding me is locked.";
    private const string rideTitle = "Ride";

    public void ShowMushroomMessage()
    {
        GameController.SharedController().AddPopup(mushroomMessage);
    }

    public void AskForRide()
    {
        if (MyDataController.IsTamedAnimalRidingUnlocked(number))
        {
            // The lambda captures this animal's number, so pressing the button rides this animal.
            GameController.SharedController().AddPopup(askMessage, rideTitle, () => GameController.SharedController().RideTamedAnimal(number));
        }
        else
        {
            GameController.SharedController().AddPopup(lockedMessage);
        }
    }
}
