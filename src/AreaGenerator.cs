/*
 * Keeps a set of pooled objects scattered over the camera's visible area and replaces any that
 * drop below the view. Start places startChildOnScreen objects at random inside the current view.
 * After that, TileGenerator.Update reports each child that has fallen too far down. That child
 * goes back to the pool, and a fresh random pooled object is placed in a band just above the top
 * edge.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectPool))]
public class AreaGenerator : TileGenerator
{

	public int startChildOnScreen = 4;

	public float spawnTopHeight = 400;
	protected float _min_y;
	protected float _max_y;

	protected float _min_x;
	protected float _max_x;

	protected Vector3 _vec;

	private ObjectPool _pool;
	private Transform _transform;
	private Camera _cam;

	protected override void Awake()
	{
		_cam = Camera.main;
		_transform = transform;
		_pool = GetComponent<ObjectPool>();
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		UpdateWorldVisibleBounds();

		for (int i = 0; i < startChildOnScreen; i++)
		{
			SetInsidePos(SpawnNewObject());
		}
	}

	protected override void SetChildPos(Transform item)
	{
		UpdateWorldVisibleBounds();

		// The y range starts at the visible top edge, so with _max_y at 300 and spawnTopHeight 400
		// the object lands between 300 and 700, out of sight until the view reaches it.
		_vec = new Vector3(Random.Range(_min_x, _max_x), Random.Range(_max_y, _max_y + spawnTopHeight), 0);
		item.transform.localPosition = _vec;
	}
	
	void SetInsidePos(Transform item)
	{
		_vec = new Vector3(Random.Range(_min_x, _max_x), Random.Range(_min_y, _max_y), 0);
		item.transform.localPosition = _vec;
	}

	void UpdateWorldVisibleBounds()
	{
		_min_y = _cam.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
		_max_y = _cam.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
		_min_x = _cam.ScreenToWorldPoint(new Vector3(0, 0)).x;
		_max_x = _cam.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x;
	}

	protected override void OnChildBecameInvisible(Transform tf)
	{
		if (!_enabling) return;
		_childList.Remove(tf);
		_pool.ReturnObjectToPool(tf.gameObject);
		SetChildPos(SpawnNewObject());
	}

	Transform SpawnNewObject()
	{
		// SpawnNewObject registers the item in _childList, which TileGenerator.Update scans each
		// frame.
		GameObject go = _pool.GetRandomObject(false);
		Transform item = go.transform;
		item.parent = _transform;
		_childList.Add(item);
		return item;
	}
}
