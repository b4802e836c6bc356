/*
 * Turns joystick events into scaled movement vectors for a single OnMove callback. Init stores the
 * joystick and callback and subscribes to its start, move and end events. Start and move forward
 * the stick value scaled per axis, and end sends a zero vector. Start and end also set and clear
 * IsUsingControl on the shared GameController when it exists, and OnDestroy unsubscribes and drops
 * the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace IXTADOR.Player
{
	public class PlayerInputController : MonoBehaviour
	{
		public Action<Vector2> OnMove;

		/// <summary>
		/// Per-axis scale applied to raw stick values, so a stick value of (0.5, 1) is sent as (20,
		/// 12).
		/// </summary>
		private readonly Vector2 joystickMultiplier = new Vector2(40, 12);
		private UIJoystick joystick;

		void OnDestroy()
		{
			joystick.OnJoystickStart -= On_JoystickMoveStart;
			joystick.OnJoystickMove -= On_JoystickMove;
			joystick.OnJoystickEnd -= On_JoystickMoveEnd;

			OnMove = null;
		}

		private void On_JoystickMoveStart(Vector2 moveValue)
		{
			if (OnMove != null)
			{
				OnMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
			}

			if (GameController.SharedController())
			{
				GameController.SharedController().IsUsingControl = true;
			}
		}

		private void On_JoystickMove(Vector2 moveValue)
		{
			if (OnMove != null)
			{
				OnMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
			}
		}

		private void On_JoystickMoveEnd(Vector2 moveValue)
		{
			if (OnMove != null)
			{
				OnMove(Vector2.zero);
			}

			if (GameController.SharedController())
			{
				GameController.SharedController().IsUsingControl = false;
			}
		}

		/// <summary>
		/// Must be called before any joystick event can reach this component, because the
		/// subscriptions are made here.
		/// </summary>
		public void Init(UIJoystick joystick, System.Action<Vector2> onMove)
		{
			this.joystick = joystick;
			OnMove = onMove;

			joystick.OnJoystickStart += On_JoystickMoveStart;
			joystick.OnJoystickMove += On_JoystickMove;
			joystick.OnJoystickEnd += On_JoystickMoveEnd;
		}
	}
}
