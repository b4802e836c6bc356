using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// Sits on the player prefab; holds what every character shares: attack radius, magic prefabs,
	/// water and smoke effects and sound settings.
	/// </summary>
	public class PlayerActionDetails : MonoBehaviour
	{
		public float attackRadius;
		public MagicBall fireBallPrefab;
		public MagicBall iceBallPrefab;
		public Propeller electricityPrefab;
		public Projectile mushroomPrefab;
		public Material invincibleMat;
		public float invincibleTime;

		public GameObject waterSpellEffect;
		public GameObject waterSplashEffect;
		public GameObject waterTrailEffect;
		public GameObject[] turboWaterTrailEffect;
		public GameObject smokeEffect;

		public AudioClip invinciblityClip;
		public float runningSourceVolume;
		public float randomSoundInterval;
		public float rideSoundInterval;
	}
}
