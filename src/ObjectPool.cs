using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of its prefabs waiting. A copy is named after its prefab, which is how a
/// returned object finds its list. Waiting copies stay where they are; they are not parented here.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public GameObject[] objectPrefabs;
	public int[] amountToBuffer;
	
	private List<GameObject>[] _pooledObjects;
	
	void Awake()
	{
		_pooledObjects = new List<GameObject>[objectPrefabs.Length];
		
		for(int i = 0; i < objectPrefabs.Length; i++)
		{
			_pooledObjects[i] = new List<GameObject>();
			
			for(int n = 0; n < amountToBuffer[i]; n++)
			{
				ReturnObjectToPool(NewObject(i));
			}
		}
	}
	
	public GameObject GetObjectForType(string objectType, bool onlyPooled)
	{
		for(int i = 0; i < objectPrefabs.Length; i++)
		{
			if(objectPrefabs[i].name != objectType)
			{
				continue;
			}
			
			if(_pooledObjects[i].Count > 0)
			{
				GameObject pooledObject = _pooledObjects[i][0];
				_pooledObjects[i].RemoveAt(0);
				pooledObject.SetActive(true);
				return pooledObject;
			}
			
			if(!onlyPooled)
			{
				GameObject newObject = NewObject(i);
				newObject.SetActive(true);
				return newObject;
			}
			
			break;
		}
		
		return null;
	}
	
	public GameObject GetRandomObject(bool onlyPooled)
	{
		return GetObjectForType(objectPrefabs[Random.Range(0, objectPrefabs.Length)].name, onlyPooled);
	}
	
	public void ReturnObjectToPool(GameObject obj)
	{
		for(int i = 0; i < objectPrefabs.Length; i++)
		{
			if(objectPrefabs[i].name == obj.name)
			{
				obj.SetActive(false);
				_pooledObjects[i].Add(obj);
				return;
			}
		}
	}
	
	private GameObject NewObject(int index)
	{
		GameObject newObject = (GameObject)Instantiate(objectPrefabs[index]);
		newObject.name = objectPrefabs[index].name;
		return newObject;
	}
}
