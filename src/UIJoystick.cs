using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// The on-screen stick. Its centre is its transform's screen position; the axis is the pointer's
/// offset from the centre divided by radius, clamped to length 1, so each axis lies in -1..1.
/// </summary>
public class UIJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public event Action<Vector2> OnJoystickStart;
    public event Action<Vector2> OnJoystickMove;
    public event Action<Vector2> OnJoystickEnd;

    public float radius = 100f;

    private bool isPressed;
    private Vector2 axis;

    /// <summary>
    /// While the stick is held it reports its axis every frame, even when the pointer stands still.
    /// </summary>
    private void Update()
    {
        if (isPressed && OnJoystickMove != null)
        {
            OnJoystickMove(axis);
        }
    }

    private Vector2 GetAxis(PointerEventData eventData)
    {
        Vector2 centre = new Vector2(transform.position.x, transform.position.y);
        return Vector2.ClampMagnitude((eventData.position - centre) / radius, 1f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        axis = GetAxis(eventData);
        if (OnJoystickStart != null)
        {
            OnJoystickStart(GetAxis(eventData));
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        axis = GetAxis(eventData);
        if (OnJoystickMove != null)
        {
            OnJoystickMove(GetAxis(eventData));
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
        if (OnJoystickEnd != null)
        {
            OnJoystickEnd(GetAxis(eventData));
        }
    }
}
