using UnityEngine;

/// <summary>
/// A wheel's suspension joint, worked by the engine's physics.
/// </summary>
public class Suspension2D : MonoBehaviour
{
}
