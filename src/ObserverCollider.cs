using UnityEngine;

public delegate void ObserverColliderTouchEventHandler(ObserverTouch source);

/// <summary>
/// The collider that was touched, handed to the button handlers.
/// </summary>
public class ObserverTouch
{
	public Collider TouchCollider;
}

/// <summary>
/// Sits on a button's collider and raises TouchDown / TouchUp when the engine reports a touch on it.
/// </summary>
public class ObserverCollider : MonoBehaviour
{
	public event ObserverColliderTouchEventHandler TouchDown;
	public event ObserverColliderTouchEventHandler TouchUp;

	void OnMouseDown()
	{
		if (TouchDown != null) {
			TouchDown(new ObserverTouch { TouchCollider = GetComponent<Collider>() });
		}
	}

	void OnMouseUp()
	{
		if (TouchUp != null) {
			TouchUp(new ObserverTouch { TouchCollider = GetComponent<Collider>() });
		}
	}
}
