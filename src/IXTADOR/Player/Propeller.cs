using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// The electricity effect: it rides along with its owner and is gone after lifeTime.
	/// </summary>
	public class Propeller : MonoBehaviour
	{
		public float lifeTime = 2f;

		public void Init(Transform owner)
		{
			transform.SetParent(owner);
			Destroy(gameObject, lifeTime);
		}
	}
}
