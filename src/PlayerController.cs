/*
 * Serves as the player's event hub: each public method raises its matching delegate when one is
 * attached and otherwise does nothing. The bool-returning methods answer false when no handler is
 * attached. Components such as PlayerLocalController subscribe to these delegates and do the
 * actual work. Port also schedules PortComplete one second later, and destruction hands this
 * controller to OnRemove before clearing it.
 */
using UnityEngine;
using UnityEngine.Networking;
using IXTADOR.Player;
using System;

public class PlayerController : MonoBehaviour
{
	public delegate bool PlayerControllerBoolDelegateWithBoolParam(bool canDoAction);
	public delegate bool PlayerControllerBoolDelegate();
	public delegate bool PlayerApplyDamageDelegate(int damageValue, NetworkInstanceId attackingPlayerId);
	/// <summary>
	/// These events return bool; when several handlers are attached, the caller gets the value from
	/// the last one invoked.
	/// </summary>
	public event PlayerControllerBoolDelegateWithBoolParam OnSetFastRun;
	public event PlayerControllerBoolDelegateWithBoolParam OnSetDrink;
	public event PlayerApplyDamageDelegate OnApplyDamage;
	public event PlayerControllerBoolDelegate IsAvailableForEnemies;
	public event PlayerControllerBoolDelegate CheckIfDead;
	public Action<int, int, bool> OnInit; // damageValue, health, showWeapon
	public Action OnInitNetworkGame;
	public Action OnInitMovement;
	public Action OnAttack;
	public Action OnJump;
	public Action OnEatStart;
	public Action<bool> OnEatEnd;
	public Action OnDrinkStart;
	public Action OnDrinkEnd;
	public Action OnDeath;
	public Action<MagicType, float> OnApplyMagic;
	public Action<bool> OnShowDrinkButton;
	public Action<bool> OnShowEatButton;
	public Action<int, string> OnReceiveReward; // points, killed username
	public Action<int> OnUpdateHealth;
	public Action<Transform> OnLookAt;
	public Action OnStopLookAt;
	public Action<Vector3> OnPort;
	public Action OnPortComplete;
	public Action<float> OnIncreaseHealth;
	public Action<PlayerController> OnRemove;
	public Action<string, string> OnSendChatMessage;
	public Action OnUnlockWeapon;
	public Action OnLaunchMushroom;
	public Action OnStartHighFly;
	public Action OnEndHighFly;

	/// <summary>
	/// OnRemove gets this controller once, so listeners can drop it, and is then cleared.
	/// </summary>
	void OnDestroy()
	{
		OnShowDrinkButton = null;
		OnShowEatButton = null;
		OnUpdateHealth = null;
		OnPortComplete = null;

		if (OnRemove != null)
		{
			OnRemove(this);
		}

		OnRemove = null;
	}

	private void PortComplete()
	{
		if (OnPortComplete != null)
		{
			OnPortComplete();
		}
	}

	public void Init(int damageValue, int health, bool showWeapon)
	{
		if (OnInit != null)
		{
			OnInit(damageValue, health, showWeapon);
		}
	}

	/// <summary>
	/// This overload raises only OnInitNetworkGame, separate from the three-argument Init.
	/// </summary>
	public void Init()
	{
		if (OnInitNetworkGame != null)
		{
			OnInitNetworkGame();
		}
	}

	public void InitMovement()
	{
		if (OnInitMovement != null)
		{
			OnInitMovement();
		}
	}

	public void Attack()
	{
		if (OnAttack != null)
		{
			OnAttack();
		}
	}

	public void Jump()
	{
		if (OnJump != null)
		{
			OnJump();
		}
	}

	/// <summary>
	/// Returns the handler's answer, or false when nothing is subscribed.
	/// </summary>
	public bool CanDrink(bool canDrink)
	{
		if (OnSetDrink != null)
		{
			return OnSetDrink(canDrink);
		}

		return false;
	}

	public void EatStart()
	{
		if (OnEatStart != null)
		{
			OnEatStart();
		}
	}

	/// <summary>
	/// The default false means the eat ended without consuming the target.
	/// </summary>
	public void EatEnd(bool isEaten = false)
	{
		if (OnEatEnd != null)
		{
			OnEatEnd(isEaten);
		}
	}

	public void DrinkStart()
	{
		if (OnDrinkStart != null)
		{
			OnDrinkStart();
		}
	}

	public void DrinkEnd()
	{
		if (OnDrinkEnd != null)
		{
			OnDrinkEnd();
		}
	}

	public void Die()
	{
		if (OnDeath != null)
		{
			OnDeath();
		}
	}

	public bool CanFastRun(bool canFastRun)
	{
		if (OnSetFastRun != null)
		{
			return OnSetFastRun(canFastRun);
		}

		return false;
	}

	public void ApplyMagic(MagicType magicType, float damage)
	{
		if (OnApplyMagic != null)
		{
			OnApplyMagic(magicType, damage);
		}
	}

	/// <summary>
	/// The result reports whether this hit killed the player, as decided by the handler; it is
	/// false with no handler.
	/// </summary>
	public bool ApplyDamage(int damage, NetworkInstanceId attackingPlayerId)
	{
		if (OnApplyDamage != null)
		{
			return OnApplyDamage(damage, attackingPlayerId);
		}

		return false;
	}

	public void ReceiveReward(int points, string killedUsername = "")
	{
		if (OnReceiveReward != null)
		{
			OnReceiveReward(points, killedUsername);
		}
	}

	public void LookAt(Transform targetTransform)
	{
		if (OnLookAt != null)
		{
			OnLookAt(targetTransform);
		}
	}

	public void StopLookAt()
	{
		if (OnStopLookAt != null)
		{
			OnStopLookAt();
		}
	}

	public void IncreaseHealth(float health)
	{
		if (OnIncreaseHealth != null)
		{
			OnIncreaseHealth(health);
		}
	}

	/// <summary>
	/// OnPort handlers run at once. PortComplete is invoked by name one second later even with no
	/// handler attached, so renaming that method silently breaks the delayed call.
	/// </summary>
	public void Port(Vector3 pos)
	{
		if (OnPort != null)
		{
			OnPort(pos);
		}

		Invoke("PortComplete", 1.0f);
	}

	/// <summary>
	/// Enemies treat the player as unavailable when no handler is attached.
	/// </summary>
	public bool IsAvailable()
	{
		if (IsAvailableForEnemies != null)
		{
			return IsAvailableForEnemies();
		}

		return false;
	}

	public void SendChatMessage(string senderName, string message)
	{
		if (OnSendChatMessage != null)
		{
			OnSendChatMessage(senderName, message);
		}
	}

	public bool IsDead()
	{
		if (CheckIfDead != null)
		{
			return CheckIfDead();
		}

		return false;
	}

	public void UnlockWeapon()
	{
		if (OnUnlockWeapon != null)
		{
			OnUnlockWeapon();
		}
	}

	public void LaunchMushroom()
	{
		if (OnLaunchMushroom != null)
		{
			OnLaunchMushroom();
		}
	}

	public void StartHighFly()
	{
		if (OnStartHighFly != null)
		{
			OnStartHighFly();
		}
	}

	public void EndHighFly()
	{
		if (OnEndHighFly != null)
		{
			OnEndHighFly();
		}
	}
}
