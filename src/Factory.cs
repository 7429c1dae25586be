/*
 * Spawns pooled prefabs on a timer while enabled and tracks each object it puts on stage, so Reset
 * can return them all to the pool. Awake leaves the component disabled, so spawning starts only
 * once something enables it. UpdateData replaces the spawn settings and rebuilds the four border
 * vectors from an area size. On each tick the elapsed TimeManager time grows, and when the
 * jittered interval is reached, AddToStage draws a random PrefabSpawnData entry and fetches its
 * prefab from the pool.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ObjectPool))]
public class Factory : MonoBehaviour {

	protected float _currentTime = 0;
	protected float _nextInterval;
	protected ObjectPool _pool;
	protected GameObject _tempObj;

	public float spawnInterval = 2;
	public int prefabsOnStageAtStart = 10;

	protected List<GameObject> _list = new List<GameObject>();
	public List<PrefabSpawnData> prefabDataList;

	public Vector4 borderTop;
	public Vector4 borderBottom;
	public Vector4 borderLeft;
	public Vector4 borderRight;

	/// <summary>
	/// Order is left, right, top, bottom, as filled by UpdateBorders.
	/// </summary>
	protected Vector4[] _arrBorders = new Vector4[4];
	private const float _smargin = 50f;

	
	protected virtual void Awake()
	{
		_pool = GetComponent<ObjectPool>();
		_nextInterval = spawnInterval;

		UpdateBorders();
		enabled = false;
	}

	void Update()
	{
		UpdateSpawn();	
	}

	public void UpdateData(int prefabsOnStart, float spawninterval, List<PrefabSpawnData> spawnData, float areaW, float areaH)
	{
		prefabsOnStageAtStart = prefabsOnStart;
		spawnInterval = spawninterval;
		prefabDataList = spawnData;

        // Enlarges the area by 35%: a width of 1000 becomes 1350, so borderLeft.x is -675, and its
        // w component is half the enlarged height minus the 50-unit margin.
        areaW *= 1.35f;
        areaH *= 1.35f;

        borderLeft  = new Vector4(-areaW / 2, 0, 0, (areaH / 2) - _smargin);
		borderRight = new Vector4(areaW / 2, 0, 0, (areaH / 2) - _smargin);
        borderTop = new Vector4(0, areaH / 2, (areaW / 2) - _smargin, 0);
		borderBottom = new Vector4(0, -(areaH / 2), (areaW / 2) - _smargin, 0);
		UpdateBorders();
	}

	protected void UpdateSpawn()
	{
		_currentTime += TimeManager.deltaTime;
		if (_currentTime >= _nextInterval)
		{
			AddToStage(true);
			// The next interval varies by up to 30% either way: with spawnInterval 2 it falls
			// between 1.4 and 2.6 seconds.
			_nextInterval = spawnInterval + Random.Range(-0.3f * spawnInterval, 0.3f * spawnInterval);
			_currentTime = 0;
		}
	}

	protected void MassSpawn(int number)
	{
		for (int i = 0; i < number; i ++)
		{
			AddToStage(false);
		}
	}

	public virtual void AddToStage(bool spawnOnBorders = true)
	{
		PrefabSpawnData data = getNewData();

		_tempObj = _pool.GetObjectForType(data.prefabName, true);
		// Nothing is tracked when the pool returns no object for that prefab name.
		if (_tempObj == null)
		{
			return;
		}

		_list.Add(_tempObj);
	}
	
	public virtual void RemoveFromStage(Transform tf)
	{
		_pool.ReturnObjectToPool(tf.gameObject);
		_list.Remove(tf.gameObject);
	}

	public virtual void Reset()
	{
		// Walks backwards so RemoveAt does not shift entries still to be visited.
		for (int i = _list.Count - 1; i >= 0; i --)
		{
			_pool.ReturnObjectToPool(_list[i].gameObject);
			_list.RemoveAt(i);
		}
		enabled = false;
	}

	protected virtual void UpdateBorders()
	{
		_arrBorders[0] = borderLeft;
		_arrBorders[1] = borderRight;
		_arrBorders[2] = borderTop;
		_arrBorders[3] = borderBottom;
	}

	protected virtual void OnDisable()
	{
		_currentTime = 0;
	}

	
	protected virtual PrefabSpawnData getNewData(){
		// Integer Random.Range excludes its upper bound, so every index is reachable; an empty
		// list throws here.
		return prefabDataList[Random.Range(0, prefabDataList.Count)];
	}

	protected virtual void OnEnable()
	{
	}
}
