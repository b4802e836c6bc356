using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// The rider object carried by a ridden animal's model; Stop hides it when riding ends.
	/// </summary>
	public class Rider : MonoBehaviour
	{
		public void Stop()
		{
			gameObject.SetActive(false);
		}
	}
}
