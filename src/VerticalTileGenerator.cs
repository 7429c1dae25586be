/*
 * Stacks its child sprites vertically and recycles the lowest one to the top of the column.
 */
using UnityEngine;

public class VerticalTileGenerator : TileGenerator {

	private Vector3 _v3;
	private Vector3 _size;
	private tk2dSprite _sp;

	protected override void Awake()
	{
		base.Awake();
		// Sorts bottom to top, so the last entry is the highest tile, which SetChildPos builds on.
		_childList.Sort((a, b) => a.localPosition.y.CompareTo(b.localPosition.y));
		for (int i = 0; i < _childList.Count; i ++)
		{
			_childList[i].name = "child" + i;
			Utils.SetLocalZ(_childList[i], i);
		}
	}

	protected override void SetChildPos(Transform item)
	{
		_v3 = item.localPosition;
		_sp = item.GetComponent<tk2dSprite>();
		// The item goes one scaled sprite height above the current top tile; the base class then
		// moves it to the end of the list, making it the new top.
		_size = _sp.GetUntrimmedBounds().size * _sp.scale.y;
		_v3.y = _childList[_childList.Count - 1].localPosition.y + _size.y;
		item.localPosition = _v3;
	}
}
