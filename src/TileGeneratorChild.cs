using UnityEngine;

/// <summary>
/// Dispatches onBecameInvisible with its transform when the tile leaves the view.
/// </summary>
public class TileGeneratorChild : MonoBehaviour {

	private float _minY;
	public MyEventDispatcher onBecameInvisible = new MyEventDispatcher();

	// Use this for initialization
	void Start () {
	
	}
	

	void OnBecameInvisible () {
		onBecameInvisible.Dispatch(transform);
	}
}
