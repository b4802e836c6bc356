/*
 * Builds a player object. SetupPlayer places the character model under this object, fits the
 * capsule collider to it and appends a tattoo material to each renderer. It then adds
 * PlayerLocalController, links its callbacks to PlayerController and raises Init. The camera
 * controller receives a callback that starts movement. EditCharacter swaps the model at runtime
 * and reuses the existing PlayerActions and sound components.
 */
using UnityEngine;
using IXTADOR.Player;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class PlayerInitializor : MonoBehaviour 
{
	public Transform lookAtTarget;
	public Transform homeTransform;

	private void InitializeCharacter(
		GameObject characterPrefab,
		Texture2D tatoo,
		Material tatooMat,
		Vector2 tatooOffset)
	{
		var modelDetails = SetupCharacterModel(characterPrefab);

		// Each renderer gets its own instantiated tattoo material added after its existing ones. A
		// renderer with 2 materials ends with 3, with the tattoo at index 2.
		foreach (var rend in modelDetails.myRenderers)
		{
			var renderMaterials = rend.materials;
			var newMaterials = new Material[renderMaterials.Length + 1];

			for (int i = 0; i < renderMaterials.Length; i++)
			{
				newMaterials[i] = renderMaterials[i];
			}

			// add our tatoo here
			var tatooMaterial = Instantiate(tatooMat);
			tatooMaterial.mainTexture = tatoo;
			tatooMaterial.mainTextureOffset = tatooOffset;
			newMaterials[newMaterials.Length - 1] = tatooMaterial; // add tatoo to last mat
															// set renderer with new mats
			rend.materials = newMaterials;
		}
	}

	/// <summary>
	/// Puts the model at this object's origin with zero local rotation. It copies the collider
	/// shape from the model's PlayerModelDetails, which the prefab must carry.
	/// </summary>
	private PlayerModelDetails SetupCharacterModel(GameObject characterPrefab)
	{
		var characterObj = Instantiate(characterPrefab);
		characterObj.transform.SetParent(transform);
		characterObj.transform.localPosition = Vector3.zero;
		characterObj.transform.localEulerAngles = Vector3.zero;

		var modelDetails = characterObj.GetComponent<PlayerModelDetails>();
		var capsule = GetComponent<CapsuleCollider>();

		capsule.center = modelDetails.colliderCenter;
		capsule.radius = modelDetails.colliderRadius;
		capsule.height = modelDetails.colliderHeight;
		capsule.direction = modelDetails.colliderAxis;

		return modelDetails;
	}

	public void SetupPlayer(
		GameObject characterPrefab, 
		Texture2D tatoo,
		Material tatooMat, 
		Vector2 tatooOffset,
		int damageValue,
		int health, 
		bool showWeapon)
	{
		InitializeCharacter(characterPrefab, tatoo, tatooMat, tatooOffset);

		// RegisterControllerEvents must subscribe before playerController.Init. Otherwise Init
		// finds no handler, and PlayerActions is never created.
		var controller = gameObject.AddComponent<PlayerLocalController>();
		controller.RegisterControllerEvents();

		var playerController = GetComponent<PlayerController>();
		// The forwarding lambdas read playerController's delegates at call time, so UI handlers
		// attached later still receive the calls.
		controller.OnShowDrinkButton = (show) =>
		{
			if (playerController.OnShowDrinkButton != null)
			{
				playerController.OnShowDrinkButton(show);
			}
		};

		controller.OnShowEatButton = (show) =>
		{
			if (playerController.OnShowEatButton != null)
			{
				playerController.OnShowEatButton(show);
			}
		};

		controller.OnUpdateHealth = (damage) =>
		{
			if (playerController.OnUpdateHealth != null)
			{
				playerController.OnUpdateHealth(damage);
			}
		};
			
		playerController.Init(damageValue, health, showWeapon);

		Camera.main.GetComponent<CameraLocalController>().Init(transform, lookAtTarget, 1.0f, () =>
		{
			playerController.InitMovement();
		});

		// Makes homeTransform a sibling of the player under the same parent.
		homeTransform.SetParent(transform.parent);

		GameController.SharedController().gameUI.AssignPlayer(playerController, string.Empty);
	}

	/// <summary>
	/// PlayerActions is disabled and its animator events removed before the old model is destroyed.
	/// It is then pointed at the new model's items and enabled again. The high-fly button is shown
	/// only if the new model can high-fly. Unlike SetupPlayer, this adds no tattoo materials.
	/// </summary>
	public void EditCharacter(GameObject characterPrefab)
	{
		GetComponent<PlayerActions>().enabled = false;
		GetComponent<PlayerActions>().RemoveAnimatorGenericEvents();

		Destroy(GetComponentInChildren<PlayerModelDetails>().gameObject);

		var modelDetails = SetupCharacterModel(characterPrefab);
		GameController.SharedController().gameUI.highFlyButton.gameObject.SetActive(modelDetails.canHighFly);
		GetComponent<PlayerActions>().InitModelItems(modelDetails);
		GetComponent<PlayerActions>().enabled = true;
		// The running-sound check is delayed by 0.2 seconds, and the new model's ride clip
		// replaces the previous one.
		GetComponent<PlayerSoundPlayer>().Invoke("CheckRunningSound", 0.2f);
		GetComponent<PlayerSoundPlayer>().CheckRideSound(
			modelDetails.animalRideClip, 
			GetComponent<PlayerActionDetails>().rideSoundInterval);
	}
}
