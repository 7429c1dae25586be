/*
 * Settings of the level, just the demo flag, reached through the static Instance that Awake sets.
 */
using UnityEngine;

[System.Serializable]
public class LevelSettings
{
	public bool demoMode;
}

public class GameSettings : MonoBehaviour
{
	public static GameSettings Instance;
	
	public LevelSettings level = new LevelSettings();
	
	void Awake()
	{
		Instance = this;
	}
}
