using System;
using UnityEngine;

namespace IXTADOR.Player
{
	/// <summary>
	/// Sits beside the model's Animator. The clips' animation events call these methods by name,
	/// so renaming one silently breaks its clip.
	/// </summary>
	public class AnimatorEvents : MonoBehaviour
	{
		public event Action OnWalkStep;
		public event Action OnRunStep;
		public event Action OnWalkBeforeStep;
		public event Action OnRunBeforeStep;
		public event Action OnAttackComplete;
		public event Action OnThrow;

		public void WalkStep()
		{
			if (OnWalkStep != null)
			{
				OnWalkStep();
			}
		}

		public void RunStep()
		{
			if (OnRunStep != null)
			{
				OnRunStep();
			}
		}

		public void WalkBeforeStep()
		{
			if (OnWalkBeforeStep != null)
			{
				OnWalkBeforeStep();
			}
		}

		public void RunBeforeStep()
		{
			if (OnRunBeforeStep != null)
			{
				OnRunBeforeStep();
			}
		}

		public void AttackComplete()
		{
			if (OnAttackComplete != null)
			{
				OnAttackComplete();
			}
		}

		public void Throw()
		{
			if (OnThrow != null)
			{
				OnThrow();
			}
		}
	}
}
