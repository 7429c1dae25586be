/*
 * Base for generators that recycle child transforms as the camera moves up. Awake collects the
 * existing children into _childList. Each frame, any child lying more than invisibleMargin below
 * CameraController.GetMinVisibleY goes to OnChildBecameInvisible. By default that handler
 * repositions the child through SetChildPos and moves it to the end of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileGenerator : MonoBehaviour {

	public float invisibleMargin = 500;
	protected List<Transform> _childList = new List<Transform>();
	protected bool _enabling = false;
	private float _minVisibleY;

	protected virtual void Awake()
	{
		foreach (Transform items in transform)
		{
			_childList.Add(items);
		}
	}

	void Update () {
		_minVisibleY = CameraController.GetMinVisibleY;
		// Iterates backwards because the handler removes or re-adds entries during the loop.
		for (int i = _childList.Count - 1; i >= 0; i--)
		{
			if (_childList[i].localPosition.y < _minVisibleY - invisibleMargin)
			{
				OnChildBecameInvisible(_childList[i]); 
			}
		}
	}

	void OnEnable()
	{
		_enabling = true;
	}

	void OnDisable()
	{
		_enabling = false;
	}

	protected virtual void SetChildPos(Transform item)
	{

	}

	protected virtual void OnChildBecameInvisible(Transform tf)
	{
		SetChildPos(tf);
		_childList.Remove(tf);
		_childList.Add(tf);

	}

}
