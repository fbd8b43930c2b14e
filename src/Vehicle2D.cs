using UnityEngine;

/// <summary>
/// The truck body; the engine's physics drives it.
/// </summary>
public class Vehicle2D : MonoBehaviour
{
}
