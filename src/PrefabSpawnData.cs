/// <summary>
/// One prefab to spawn, named as its template in the ObjectPool.
/// </summary>
[System.Serializable]
public class PrefabSpawnData
{
	public string prefabName;
}
