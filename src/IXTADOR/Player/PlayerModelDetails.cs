/*
 * Holds one character model's settings as plain inspector fields with no logic of its own; values
 * that differ between characters go here, while those every character shares sit in
 * PlayerActionDetails.
 */
using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// Sits on each character model's root; PlayerInitializor, PlayerActions and PlayerSoundPlayer
	/// read the model's collider size, heights, abilities, effects and clips from it.
	/// </summary>
	public class PlayerModelDetails : MonoBehaviour
	{
		public GameObject model;
		public SkinnedMeshRenderer[] myRenderers;
		public Transform throwTransform;
		public GameObject weapon;
		public float scaleMult = 1f;

		/// <summary>
		/// These four match the properties of Unity's CapsuleCollider (center, radius, height,
		/// direction), where a direction of 0, 1 or 2 means the X, Y or Z axis.
		/// </summary>
		public Vector3 colliderCenter;
		public float colliderRadius;
		public float colliderHeight;
		public int colliderAxis;

		public bool canSwim;
		public bool canFly;
		public bool canFlyOnWalk;
		public bool canHighFly;
		public bool canChangeModelPos;
		/// <summary>
		/// Each state has its own local Y for the model: normal, swimming, flying, attacking and
		/// high flying.
		/// </summary>
		public float modelNormalYPos;
		public float modelSwimYPos;
		public float modelFlyingYPos;
		public float modelAttackYPos;
		public float modelHighFlyingYPos;

		public bool changeTransformOnDeath;
		public Vector3 deathLocalPos;
		public Vector3 deathLocalAngles;

		public bool canShowWaterTrail;
		public float waterTrailEffectYPos;
		public float turboWaterXPos;
		public float turboWaterZPos;
		public GameObject idleEffectPrefab;
		public Transform idleEffectParentTransform;
		public GameObject attackEffectPrefab;
		public Transform attackEffectParentTransform;
		public Transform actionEffectsParentTransform;

		public bool playFootStepSound;
		public AudioClip footStepClip;
		public AudioClip footStepBeforeClip;
		public AudioClip runningClip;
		public AudioClip swimmingClip;
		public AudioClip eatingClip;
		public AudioClip drinkingClip;
		public AudioClip animalRideClip;
		/// <summary>
		/// Unity serializes these public arrays, so on a scene or prefab instance an unassigned one
		/// is empty rather than null.
		/// </summary>
		public AudioClip[] attackClips;
		public AudioClip[] deathClips;
		public AudioClip[] startingClips;
		public AudioClip[] randomClips;
		public AudioClip[] jumpClips;
	}
}
