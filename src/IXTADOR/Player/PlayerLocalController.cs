/*
 * Drives the locally controlled player by listening to PlayerController's events and passing each
 * one to a PlayerActions or PlayerSoundPlayer component. It also tracks health and attack damage,
 * and reacts to triggers and collisions by tag. RegisterControllerEvents must run first. The
 * controller's Init event then creates PlayerActions, fetches the sound player and wires their
 * sound and effect events back here. InitMovement adds a PlayerInputController whose moves reach
 * PlayerActions.Move. An eat target found by a trigger is kept until the player leaves it or
 * finishes eating. Health changes and the drink and eat button states go out through three public
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace IXTADOR.Player
{
	public class PlayerLocalController : MonoBehaviour
	{
		public Action<bool> OnShowDrinkButton;
		public Action<bool> OnShowEatButton;
		public Action<int> OnUpdateHealth;

		private PlayerController playerController;
		private PlayerActions playerActions;
		private PlayerSoundPlayer soundPlayer;

		/// <summary>
		/// Eat target stored by the last eat-tagged trigger entry; OnEatEnd consumes it and
		/// HideEatButton clears both fields. If both are set, OnEatEnd eats the enemy and leaves
		/// the item.
		/// </summary>
		private EnemyController enemyToEat;
		private EatingItem itemToEat;
		/// <summary>
		/// Damage given to each enemy collider hit by a normal attack; set by Init.
		/// </summary>
		private int damageValue;
		/// <summary>
		/// Current health: set by Init, lowered and clamped at zero by OnApplyDamage, raised by
		/// OnIncreaseHealth with no cap applied here.
		/// </summary>
		private int myHealth;
		/// <summary>
		/// Target of the last OnPort; it is written to the transform only when OnPortComplete
		/// arrives.
		/// </summary>
		private Vector3 portPos;

		/// <summary>
		/// Tags checked by the trigger and collision handlers; they must match the tags on the
		/// scene objects exactly.
		/// </summary>
		private const string eatEnemyTag = "EatEnemy";
		private const string eatFoodTag = "EatingItem";
		private const string weaponTag = "Weapon";
		private const string mateTag = "Mate";
		private const string logTag = "Log";
		private const string collectableTag = "Collectable";
		private const string tamedAnimalAreaTag = "TamedAnimalArea";
		private const string tamedAnimalRideAreaTag = "TamedAnimalRideArea";
		private const string collectableMagicItemTag = "CollectableMagicItem";
		private const string lavaTag = "Lava";
		private const string bonFireTag = "Bonfire";

		/// <summary>
		/// Each source is null-checked because playerController exists only after
		/// RegisterControllerEvents, and playerActions and soundPlayer only after Init has run.
		/// </summary>
		void OnDestroy()
		{
			if (playerController)
			{
				playerController.OnInit -= Init;
				playerController.OnInitMovement -= InitMovement;
				playerController.OnAttack -= OnAttack;
				playerController.OnJump -= OnJump;
				playerController.OnSetFastRun -= SetFastRun;
				playerController.OnSetDrink -= SetDrink;

				playerController.OnEatStart -= OnEatStart;
				playerController.OnEatEnd -= OnEatEnd;

				playerController.OnDeath -= OnDeath;
				playerController.OnApplyMagic -= OnApplyMagic;
				playerController.OnApplyDamage -= OnApplyDamage;

				playerController.OnLookAt -= OnLookAt;
				playerController.OnStopLookAt -= OnStopLookAt;
				playerController.OnPort -= OnPort;
				playerController.OnPortComplete -= OnPortComplete;
				playerController.OnIncreaseHealth -= OnIncreaseHealth;
				playerController.OnUnlockWeapon -= OnUnlockWeapon;
				playerController.OnLaunchMushroom -= OnLaunchMushroom;

				playerController.OnStartHighFly -= OnStartHighFly;
				playerController.OnEndHighFly -= OnEndHighFly;

				playerController.OnDrinkStart -= OnDrinkStart;
				playerController.OnDrinkEnd -= OnDrinkEnd;
			}

			if (playerActions)
			{
				playerActions.OnPlayJumpSound -= PlayJumpSound;
				playerActions.OnPlayDeathSound -= PlayDeathSound;
				playerActions.OnPlayAttackSound -= PlayAttackSound;
				playerActions.OnPlayInvincibilitySound -= PlayInvincibilitySound;
				playerActions.OnApplyMagicDamage -= OnApplyMagicDamage;

				playerActions.OnWalkStep -= OnWalkStep;
				playerActions.OnRunStep -= OnRunStep;
				playerActions.OnWalkBeforeStep -= OnWalkBeforeStep;
				playerActions.OnRunBeforeStep -= OnRunBeforeStep;

				playerActions.OnPlayEatSound -= OnPlayEatSound;
				playerActions.OnStopEatSound -= OnStopEatSound;

				playerActions.OnPlayDrinkSound -= OnPlayDrinkSound;
				playerActions.OnStopDrinkSound -= OnStopDrinkSound;

				playerActions.OnPlaySwimSound -= OnPlaySwimSound;
				playerActions.OnStopSwimSound -= OnStopSwimSound;

				playerActions.OnPlayRunSound -= OnPlayRunSound;
				playerActions.OnStopRunSound -= OnStopRunSound;
			}

			if (soundPlayer)
			{
				soundPlayer.OnPlayRandomSound -= OnPlayRandomSound;
			}

			OnShowDrinkButton = null;
			OnShowEatButton = null;
			OnUpdateHealth = null;
		}

		/// <summary>
		/// Only the first matching tag is handled for each entry. The eat tags only show the button
		/// and remember the target; every other tag acts on the touched object at once. The
		/// tamed-animal areas are child colliders, so the TamedAnimal is looked up on their parent.
		/// </summary>
		void OnTriggerEnter(Collider other)
		{
			if (other.transform.CompareTag(eatEnemyTag))
			{
				var enemy = other.gameObject.GetComponent<EnemyController>();
				ShowEatButton(enemy);
			}
			else if (other.transform.CompareTag(eatFoodTag))
			{
				var food = other.gameObject.GetComponent<EatingItem>();
				ShowEatButton(food);
			}
			else if (other.transform.CompareTag(weaponTag))
			{
				other.gameObject.GetComponent<Weapon>().PickUp();
			}
			else if (other.transform.CompareTag(collectableTag))
			{
				other.gameObject.GetComponent<Collectable>().PickUp();
			}
			else if (other.transform.CompareTag(tamedAnimalAreaTag))
			{
				other.transform.parent.gameObject.GetComponent<TamedAnimal>().ShowMushroomMessage();
			}
			else if (other.transform.CompareTag(tamedAnimalRideAreaTag))
			{
				other.transform.parent.gameObject.GetComponent<TamedAnimal>().AskForRide();
			}
			else if (other.transform.CompareTag(collectableMagicItemTag))
			{
				other.GetComponent<CollectableMagicItem>().Collect();
			}
			else if (other.transform.CompareTag(bonFireTag))
			{
				other.GetComponent<Bonfire>().LightUp();
			}
		}

		/// <summary>
		/// Leaving either kind of eat-tagged trigger hides the button and clears both stored
		/// targets.
		/// </summary>
		void OnTriggerExit(Collider other)
		{
			if (other.transform.CompareTag(eatEnemyTag) || other.transform.CompareTag(eatFoodTag))
			{
				HideEatButton();
			}
		}

		void OnCollisionEnter(Collision collision)
		{
			if (collision.gameObject.CompareTag(mateTag))
			{
				var mate = collision.gameObject.GetComponent<Mate>();
				// The mate is activated only when MateFound accepts this player's transform.
				if (mate.MateFound(transform))
				{
					mate.Activate(transform);
				}
			}
			else if (collision.gameObject.CompareTag(logTag))
			{
				var log = collision.gameObject.GetComponent<Log>();
				log.Touch();
			}
		}

		void OnCollisionStay(Collision collision)
		{
			// Unity calls this on each physics step while the contact lasts, so lava deals 1
			// damage per step with an invalid attacker id. That damage goes through the
			// controller's OnApplyDamage event and back into OnApplyDamage here. The smoke shown
			// here stays until OnCollisionExit hides it.
			if (collision.transform.CompareTag(lavaTag))
			{
				GetComponent<PlayerController>().ApplyDamage(1, NetworkInstanceId.Invalid);
				playerActions.ShowSmokeEffect();
			}
		}

		void OnCollisionExit(Collision collision)
		{
			if (collision.transform.CompareTag(lavaTag))
			{
				playerActions.HideSmokeEffect();
			}
		}

		/// <summary>
		/// Only the matching target field is set; the other field keeps whatever it held before.
		/// </summary>
		private void ShowEatButton(EnemyController enemy)
		{
			if (OnShowEatButton != null)
			{
				OnShowEatButton(true);
			}

			enemyToEat = enemy;
		}

		private void ShowEatButton(EatingItem item)
		{
			if (OnShowEatButton != null)
			{
				OnShowEatButton(true);
			}

			itemToEat = item;
		}

		private void HideEatButton()
		{
			if (OnShowEatButton != null)
			{
				OnShowEatButton(false);
			}

			enemyToEat = null;
			itemToEat = null;
		}

		/// <summary>
		/// Damages each collider whose object carries an EnemyController and skips the rest. An
		/// enemy object listed twice in the array is damaged twice.
		/// </summary>
		private void ApplyDamageToEnemies(Collider[] hitColliders, int damageToApply)
		{
			if (hitColliders.Length > 0)
			{
				for (int i = 0; i < hitColliders.Length; i++)
				{
					if (hitColliders[i].gameObject.GetComponent<EnemyController>())
					{
						var enemy = hitColliders[i].gameObject.GetComponent<EnemyController>();
						enemy.ApplyDamage(damageToApply);
					}
				}
			}
		}

		private void OnMove(Vector2 moveVec)
		{
			playerActions.Move(moveVec);
		}

		private void OnAttack()
		{
			// Attack returns the colliders it hit, and each enemy among them takes the damageValue
			// stored by Init.
			var hitColliders = playerActions.Attack();
			ApplyDamageToEnemies(hitColliders, damageValue);
		}

		/// <summary>
		/// Magic hits reported by PlayerActions use the magic's own damage instead of damageValue.
		/// </summary>
		private void OnApplyMagicDamage(Collider[] hitColliders, int magicDamage)
		{
			ApplyDamageToEnemies(hitColliders, magicDamage);
		}

		private void OnJump()
		{
			playerActions.Jump();
		}

		/// <summary>
		/// The bool from PlayerActions is returned through PlayerController.CanFastRun to its
		/// caller.
		/// </summary>
		private bool SetFastRun(bool isRunningFast)
		{
			return playerActions.SetFastRun(isRunningFast);
		}

		private bool SetDrink(bool canDrink)
		{
			return playerActions.SetDrink(canDrink);
		}

		private void OnEatStart()
		{
			playerActions.StartEat();
		}

		/// <summary>
		/// EndEat always runs, but the target is consumed only when isEaten is true. An interrupted
		/// eat keeps the target while the player is still in range.
		/// </summary>
		private void OnEatEnd(bool isEaten)
		{
			playerActions.EndEat();

			if (isEaten)
			{
				if (enemyToEat != null)
				{
					enemyToEat.Eaten();
					enemyToEat = null;
				}
				else if (itemToEat != null)
				{
					itemToEat.Eaten();
					itemToEat = null;
				}
			}
		}

		private void OnDrinkStart()
		{
			playerActions.StartDrink();
		}

		private void OnDrinkEnd()
		{
			playerActions.EndDrink();
		}

		private void OnDeath()
		{
			playerActions.Die();
		}

		private void OnApplyMagic(MagicType magicType, float damage)
		{
			playerActions.ApplyMagic(magicType, damage);
		}

		/// <summary>
		/// While invincible, the hit is ignored and false is returned. Otherwise health drops and
		/// is clamped at zero: 3 health minus 5 damage becomes 0 and reports a death.
		/// OnUpdateHealth receives the damage amount, not the remaining health. The returned flag
		/// tells the caller whether this hit left health at zero.
		/// </summary>
		private bool OnApplyDamage(int damage, NetworkInstanceId attackingPlayerId)
		{
			if (!playerActions.IsInvincible)
			{
				myHealth -= damage;

				var didDie = false;
				if (myHealth <= 0)
				{
					myHealth = 0;
					didDie = true;
				}

				if (OnUpdateHealth != null)
				{
					OnUpdateHealth(damage);
				}

				playerActions.ApplyDamage(didDie);

				return didDie;
			}

			return false;
		}

		private void OnLookAt(Transform targetTransform)
		{
			playerActions.LookAt(targetTransform);
		}

		private void OnStopLookAt()
		{
			playerActions.StopLookAt();
		}

		/// <summary>
		/// PlayerActions starts the port at once; the position is applied later in OnPortComplete,
		/// which PlayerController fires one second after Port.
		/// </summary>
		private void OnPort(Vector3 pos)
		{
			playerActions.Port(pos);
			portPos = pos;
		}

		private void OnPortComplete()
		{
			transform.position = portPos;
		}

		private void OnIncreaseHealth(float health)
		{
			// The float is truncated toward zero, so 2.9 adds 2.
			myHealth += (int)health;
		}

		private void OnUnlockWeapon()
		{
			playerActions.UnlockWeapon();
		}

		/// <summary>
		/// The sound player's random-sound event is used to show the idle effect.
		/// </summary>
		private void OnPlayRandomSound()
		{
			playerActions.ShowIdleEffect();
		}

		private void OnLaunchMushroom()
		{
			playerActions.LaunchMushroom();
		}

		private void OnStartHighFly()
		{
			playerActions.StartHighFly();
		}

		private void OnEndHighFly()
		{
			playerActions.EndHighFly();
		}


		// sounds
		private void OnPlaySwimSound()
		{
			soundPlayer.PlaySwimSound();
		}

		private void OnStopSwimSound()
		{
			soundPlayer.StopSwimSound();
		}

		/// <summary>
		/// Unsubscribes itself first, so a later OnInit does not rebuild the components. It
		/// requires a live GameController, and a PlayerSoundPlayer already on this object, because
		/// that component is fetched here rather than added. PlayerActions is added marked as
		/// controllable.
		/// </summary>
		private void Init(int damageValue, int health, bool showWeapon)
		{
			playerController.OnInit -= Init;
			playerActions = gameObject.AddComponent<PlayerActions>();
			playerActions.Init(
				GameController.SharedController().groundLayer,
				GameController.SharedController().enemyLayer,
				GameController.SharedController().GetSfxVolume(),
				isControllable: true,
				showWeapon: showWeapon);

			soundPlayer = GetComponent<PlayerSoundPlayer>();
			soundPlayer.Init(GameController.SharedController().GetSfxVolume());
			soundPlayer.OnPlayRandomSound += OnPlayRandomSound;

			playerActions.OnPlayJumpSound += PlayJumpSound;
			playerActions.OnPlayDeathSound += PlayDeathSound;
			playerActions.OnPlayAttackSound += PlayAttackSound;
			playerActions.OnPlayInvincibilitySound += PlayInvincibilitySound;
			playerActions.OnApplyMagicDamage += OnApplyMagicDamage;

			playerActions.OnWalkStep += OnWalkStep;
			playerActions.OnRunStep += OnRunStep;
			playerActions.OnWalkBeforeStep += OnWalkBeforeStep;
			playerActions.OnRunBeforeStep += OnRunBeforeStep;

			playerActions.OnPlayEatSound += OnPlayEatSound;
			playerActions.OnStopEatSound += OnStopEatSound;

			playerActions.OnPlayDrinkSound += OnPlayDrinkSound;
			playerActions.OnStopDrinkSound += OnStopDrinkSound;

			playerActions.OnPlaySwimSound += OnPlaySwimSound;
			playerActions.OnStopSwimSound += OnStopSwimSound;

			playerActions.OnPlayRunSound += OnPlayRunSound;
			playerActions.OnStopRunSound += OnStopRunSound;

			this.damageValue = damageValue;
			myHealth = health;

			// Forwards PlayerActions' drink-button requests through this component's own callback,
			// which is read each time the lambda runs.
			playerActions.OnShowDrinkButton = (show) =>
			{
				if (OnShowDrinkButton != null)
				{
					OnShowDrinkButton(show);
				}
			};
		}

		/// <summary>
		/// Runs once for the same reason as Init. Moves from the shared joystick reach OnMove and
		/// then PlayerActions.Move, so Init must have run before the first joystick event.
		/// </summary>
		private void InitMovement()
		{
			playerController.OnInitMovement -= InitMovement;
			var movement = gameObject.AddComponent<PlayerInputController>();
			movement.Init(GameController.SharedController().joystick, OnMove);
		}

		private void PlayInvincibilitySound()
		{
			soundPlayer.PlayInvincibilitySound();
		}

		private void PlayAttackSound()
		{
			soundPlayer.PlayAttackSound();
		}

		private void PlayJumpSound()
		{
			soundPlayer.PlayJumpSound();
		}

		private void PlayDeathSound()
		{
			soundPlayer.PlayDeathSound();
		}

		/// <summary>
		/// Step sounds are suppressed on water; the four step handlers all follow this rule.
		/// </summary>
		private void OnWalkStep(bool isOnWater)
		{
			if (!isOnWater)
			{
				soundPlayer.PlayWalkStepSound();
			}
		}

		private void OnRunStep(bool isOnWater)
		{
			if (!isOnWater)
			{
				soundPlayer.PlayRunStepSound();
			}
		}

		private void OnWalkBeforeStep(bool isOnWater)
		{
			if (!isOnWater)
			{
				soundPlayer.PlayWalkStepBeforeSound();
			}
		}

		private void OnRunBeforeStep(bool isOnWater)
		{
			if (!isOnWater)
			{
				soundPlayer.PlayRunStepBeforeSound();
			}
		}

		private void OnPlayEatSound()
		{
			soundPlayer.PlayEatSound();
		}

		private void OnStopEatSound()
		{
			soundPlayer.StopEatSound();
		}

		private void OnPlayDrinkSound()
		{
			soundPlayer.PlayDrinkSound();
		}

		private void OnStopDrinkSound()
		{
			soundPlayer.StopDrinkSound();
		}

		private void OnPlayRunSound()
		{
			soundPlayer.PlayRunSound();
		}

		private void OnStopRunSound()
		{
			soundPlayer.StopRunSound();
		}

		// public

		public void RegisterControllerEvents()
		{
			playerController = GetComponent<PlayerController>();
			playerController.OnInit += Init;
			playerController.OnInitMovement += InitMovement;
			playerController.OnAttack += OnAttack;
			playerController.OnJump += OnJump;
			playerController.OnSetFastRun += SetFastRun;
			playerController.OnSetDrink += SetDrink;

			playerController.OnEatStart += OnEatStart;
			playerController.OnEatEnd += OnEatEnd;

			playerController.OnDeath += OnDeath;
			playerController.OnApplyMagic += OnApplyMagic;
			playerController.OnApplyDamage += OnApplyDamage;

			playerController.OnLookAt += OnLookAt;
			playerController.OnStopLookAt += OnStopLookAt;
			playerController.OnPort += OnPort;
			playerController.OnPortComplete += OnPortComplete;
			playerController.OnIncreaseHealth += OnIncreaseHealth;
			playerController.OnUnlockWeapon += OnUnlockWeapon;
			playerController.OnLaunchMushroom += OnLaunchMushroom;

			playerController.OnStartHighFly += OnStartHighFly;
			playerController.OnEndHighFly += OnEndHighFly;

			playerController.OnDrinkStart += OnDrinkStart;
			playerController.OnDrinkEnd += OnDrinkEnd;
		}
	}
}
