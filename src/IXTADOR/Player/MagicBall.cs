using System;
using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// A thrown fire or ice ball. Once thrown it flies straight along the thrower's forward without
	/// gravity; the first thing it touches outside the thrower's own hierarchy sets it off, handing
	/// every enemy within radius to onApplyDamage, and it is destroyed.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class MagicBall : MonoBehaviour
	{
		public Action<Collider[], int> onApplyDamage;
		public float lifeTime = 5f;

		private Transform thrower;
		private int damage;
		private float radius;
		private LayerMask enemyLayer;
		private bool isFlying;

		private void OnTriggerEnter(Collider other)
		{
			Hit(other.transform);
		}

		private void OnCollisionEnter(Collision collision)
		{
			Hit(collision.transform);
		}

		private void Hit(Transform other)
		{
			if (isFlying && !IsThrower(other))
			{
				isFlying = false;
				if (onApplyDamage != null)
				{
					onApplyDamage(Physics.OverlapSphere(transform.position, radius, enemyLayer), damage);
				}
				Destroy(gameObject);
			}
		}

		private bool IsThrower(Transform other)
		{
			for (Transform t = other; t != null; t = t.parent)
			{
				if (t == thrower)
				{
					return true;
				}
			}
			return false;
		}

		public void Throw(Transform thrower, int damage, float radius, LayerMask enemyLayer, float force)
		{
			this.thrower = thrower;
			this.damage = damage;
			this.radius = radius;
			this.enemyLayer = enemyLayer;
			isFlying = true;

			transform.SetParent(null);
			Rigidbody body = GetComponent<Rigidbody>();
			body.useGravity = false;
			body.AddForce(thrower.forward * force);
			Destroy(gameObject, lifeTime);
		}
	}
}
