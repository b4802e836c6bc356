using UnityEngine;
using UnityEngine.UI;
using IXTADOR.Player;

/// <summary>
/// The in-game screen. Its buttons' onClick call the public On...Button methods, each passing the
/// press to the assigned player's PlayerController; eating, drinking and high flying end on their
/// own after eatTime, drinkTime and highFlyTime.
/// </summary>
public class GameUI : MonoBehaviour
{
    public Text healthText;
    public Text attackText;
    public Text staminaText;
    public Button eatButton;
    public Button drinkButton;
    public Button highFlyButton;
    public float eatTime = 2f;
    public float drinkTime = 2f;
    public float highFlyTime = 5f;
    public float health;

    private PlayerController player;
    private Transform[] portPoints;
    private bool isFastRun;

    private void ShowHealth()
    {
        healthText.text = ((int)health).ToString();
    }

    private void ShowEatButton(bool show)
    {
        eatButton.gameObject.SetActive(show);
    }

    private void ShowDrinkButton(bool show)
    {
        drinkButton.gameObject.SetActive(show);
    }

    /// <summary>
    /// When the health shown reaches zero the player dies.
    /// </summary>
    private void UpdateHealth(int damage)
    {
        health = Mathf.Max(health - damage, 0f);
        ShowHealth();
        if (health == 0f)
        {
            player.Die();
        }
    }

    /// <summary>
    /// Called by Invoke from OnEatButton; the eaten target is gone, so the eat button hides.
    /// </summary>
    private void EatEnd()
    {
        player.EatEnd(true);
        ShowEatButton(false);
    }

    private void DrinkEnd()
    {
        player.DrinkEnd();
    }

    private void EndHighFly()
    {
        player.EndHighFly();
    }

    public void Init(float strength, float attack, float stamina, Transform[] portPoints, int spawnIndex)
    {
        // Whole points, as the player's own health is kept, so both reach zero together.
        health = (int)strength;
        ShowHealth();
        attackText.text = ((int)attack).ToString();
        staminaText.text = ((int)stamina).ToString();
        this.portPoints = portPoints;
    }

    public void AssignPlayer(PlayerController player, string name)
    {
        this.player = player;
        player.OnShowEatButton += ShowEatButton;
        player.OnShowDrinkButton += ShowDrinkButton;
        player.OnUpdateHealth += UpdateHealth;
        highFlyButton.gameObject.SetActive(player.GetComponentInChildren<PlayerModelDetails>().canHighFly);
        GameController.SharedController().joystick.OnJoystickStart += InterruptEating;
    }

    /// <summary>
    /// Moving while eating stops it before the end, so nothing is eaten.
    /// </summary>
    private void InterruptEating(Vector2 moveValue)
    {
        if (IsInvoking("EatEnd"))
        {
            CancelInvoke("EatEnd");
            player.EatEnd(false);
        }
    }

    public void OnAttackButton()
    {
        player.Attack();
    }

    public void OnJumpButton()
    {
        player.Jump();
    }

    public void OnEatButton()
    {
        player.EatStart();
        Invoke("EatEnd", eatTime);
    }

    public void OnDrinkButton()
    {
        if (player.CanDrink(true))
        {
            player.DrinkStart();
            Invoke("DrinkEnd", drinkTime);
        }
    }

    public void OnFastRunButton()
    {
        isFastRun = !isFastRun;
        player.CanFastRun(isFastRun);
    }

    /// <summary>
    /// A press while flying restarts the countdown to the landing.
    /// </summary>
    public void OnHighFlyButton()
    {
        player.StartHighFly();
        CancelInvoke("EndHighFly");
        Invoke("EndHighFly", highFlyTime);
    }

    public void OnMushroomButton()
    {
        player.LaunchMushroom();
    }

    public void OnPortButton(int index)
    {
        player.Port(portPoints[index].position);
    }
}
