using UnityEngine;
using System;

/// <summary>
/// On the main camera. After Init it glides from where it stands to its place behind and above the
/// target over the given time, calls onReady once there, and then keeps that place, always
/// looking at lookAtTarget. The offset turns with the target's heading only, not its slope tilt.
/// </summary>
public class CameraLocalController : MonoBehaviour
{
    public Vector3 offset = new Vector3(0f, 5f, -10f);

    private Transform target;
    private Transform lookAtTarget;
    private Vector3 startPosition;
    private float moveTime;
    private float elapsed;
    private Action onReady;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        Vector3 targetPosition = target.position + Quaternion.Euler(0f, target.eulerAngles.y, 0f) * offset;
        elapsed += Time.deltaTime;
        if (elapsed < moveTime)
        {
            transform.position = Vector3.Lerp(startPosition, targetPosition, elapsed / moveTime);
        }
        else
        {
            transform.position = targetPosition;
            if (onReady != null)
            {
                Action ready = onReady;
                onReady = null;
                ready();
            }
        }
        transform.LookAt(lookAtTarget);
    }

    public void Init(Transform target, Transform lookAtTarget, float time, Action onReady)
    {
        this.target = target;
        this.lookAtTarget = lookAtTarget;
        this.onReady = onReady;
        moveTime = time;
        elapsed = 0f;
        startPosition = transform.position;
    }
}
