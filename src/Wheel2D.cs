using UnityEngine;

/// <summary>
/// A truck wheel, turned by the engine's physics.
/// </summary>
public class Wheel2D : MonoBehaviour
{
}
