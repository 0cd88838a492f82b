using UnityEngine;

/// <summary>
/// Turns the mount model that a swipe spins; ResetRotation faces it forward again.
/// </summary>
public class SpinModelOnSwipe : MonoBehaviour
{
	public void ResetRotation()
	{
		transform.localEulerAngles = Vector3.zero;
	}
}
