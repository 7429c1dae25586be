using UnityEngine;

/// <summary>
/// onBecameInvisible is never dispatched here, and both Unity callbacks are empty.
/// </summary>
public class TileGeneratorChild : MonoBehaviour {

	private float _minY;
	public MyEventDispatcher onBecameInvisible = new MyEventDispatcher();

	// Use this for initialization
	void Start () {
	
	}
	

	void OnBecameInvisible () {

	}
}
