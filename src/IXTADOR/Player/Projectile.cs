using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// The thrown mushroom: it leaves the thrower's hand along the thrower's forward and is gone
	/// after lifeTime.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class Projectile : MonoBehaviour
	{
		public float lifeTime = 5f;

		public void Throw(Transform thrower, float force)
		{
			transform.SetParent(null);
			GetComponent<Rigidbody>().AddForce(thrower.forward * force);
			Destroy(gameObject, lifeTime);
		}
	}
}
