using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// Sits on the player prefab. The take-damage effect is made once in Init and restarted on each
	/// hit; the death effect is made only when death plays, under the parent it is given.
	/// </summary>
	public class ActionEffectHandler : MonoBehaviour
	{
		public GameObject takeDamageEffectPrefab;
		public GameObject deathEffectPrefab;

		private GameObject takeDamageEffect;
		private GameObject deathEffect;
		private float sfxVolume;

		private GameObject CreateEffect(GameObject effectPrefab, Transform parent)
		{
			GameObject effect = Instantiate(effectPrefab);
			effect.transform.SetParent(parent);
			effect.transform.localPosition = Vector3.zero;
			if (effect.GetComponent<AudioSource>())
			{
				effect.GetComponent<AudioSource>().volume = sfxVolume;
			}
			return effect;
		}

		public void Init(Transform parent, float sfxVolume)
		{
			this.sfxVolume = sfxVolume;
			if (takeDamageEffectPrefab)
			{
				takeDamageEffect = CreateEffect(takeDamageEffectPrefab, parent);
			}
		}

		public void ResetEffects()
		{
			if (takeDamageEffect)
			{
				takeDamageEffect.SetActive(false);
			}
		}

		public void DisableEffects()
		{
			ResetEffects();
			if (deathEffect)
			{
				deathEffect.SetActive(false);
			}
		}

		public bool CanPlayDeathEffect()
		{
			return deathEffectPrefab != null;
		}

		public void PlayDeathEffect(Transform parent)
		{
			deathEffect = CreateEffect(deathEffectPrefab, parent);
			deathEffect.SetActive(true);
		}

		/// <summary>
		/// Hiding first restarts the effect even while it is still showing.
		/// </summary>
		public void PlayTakeDamageEffect()
		{
			if (takeDamageEffect)
			{
				takeDamageEffect.SetActive(false);
				takeDamageEffect.SetActive(true);
			}
		}
	}
}
