/*
 * Sets a tiled sprite's width to a fraction of the width it had at Start, capped at that width:
 * 0.5 of 200 gives 100.
 */
using UnityEngine;
 
 public class SimpleTiledBar : MonoBehaviour
 {
 
 	private tk2dTiledSprite _sprite;
	private float _maxScale;
	private Vector2 _dimTemp;
	
	void Start()
	{
		_sprite = GetComponent<tk2dTiledSprite>();
		_maxScale = GetScale();
	}
	
 	public virtual void SetPercent(float percent)
	{
		_dimTemp = _sprite.dimensions;
		_dimTemp.x = Mathf.Min(percent*_maxScale, _maxScale);
		_sprite.dimensions = _dimTemp;
	}
	
	public virtual float GetScale()
	{
		return _sprite.dimensions.x;
	}
	
}
