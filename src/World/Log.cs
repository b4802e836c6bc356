using UnityEngine;

/// <summary>
/// Touching the log rolls it: its Rigidbody gets rollForce as an impulse.
/// </summary>
public class Log : MonoBehaviour
{
    public Vector3 rollForce;

    public void Touch()
    {
        GetComponent<Rigidbody>().AddForce(rollForce, ForceMode.Impulse);
    }
}
