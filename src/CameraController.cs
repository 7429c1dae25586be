using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// The lowest world y that the main camera sees.
	/// </summary>
	public static float GetMinVisibleY
	{
		get { return Camera.main.ScreenToWorldPoint(Vector3.zero).y; }
	}
}
