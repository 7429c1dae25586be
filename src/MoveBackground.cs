using UnityEngine;

public class MoveBackground : MonoBehaviour {

	private Material currentMaterial;
	public float speed;
	private float offset;

	// Use this for initialization
	void Start () {
		currentMaterial = GetComponent<tk2dBaseSprite>().renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		// The offset grows without bound, so the texture must be set to repeat for the scrolling
		// to look continuous.
		offset += Time.deltaTime;
		currentMaterial.SetTextureOffset("_MainTex", new Vector2(0, offset * speed)); 
	}
}
