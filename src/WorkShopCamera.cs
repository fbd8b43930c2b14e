using UnityEngine;

/// <summary>
/// The camera that follows the truck; gameplay enables it when play starts.
/// </summary>
public class WorkShopCamera : MonoBehaviour
{
}
