using UnityEngine;

/// <summary>
/// The main menu; GameController only holds the reference.
/// </summary>
public class MainUI : MonoBehaviour
{
}
