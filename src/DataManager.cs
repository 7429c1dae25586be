/*
 * Keeps the save, a GameData written as XML to save.xml in the persistent data folder. Awake sets
 * Instance and reads the file into the static Data, or builds defaults when no file exists. Save
 * first lets each TipsController rewrite the tip list and then overwrites the file. Because Data
 * is static and first set in Awake, code reading DataManager.Data needs the DataManager to be
 * awake; Reset replaces it with defaults and saves at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// What the game keeps between launches.
/// </summary>
[System.Serializable]
public class GameData
{
	public int soundMode = (int)eSoundMode.ALL;
	public int lastScore;
	public int highScore;
	public int totalScore;
	public List<TipData> tipDataList = new List<TipData>();
	
	public static GameData Defaults()
	{
		GameData data = new GameData();
		
		// Steps through the tip types from MOVEMENT to SPECIAL_ENEMY, four entries, leaving out
		// INVALID.
		for(eTipType type = eTipType.MOVEMENT; type <= eTipType.SPECIAL_ENEMY; type++)
		{
			data.tipDataList.Add(new TipData { type = type });
		}
		
		return data;
	}
}

public class DataManager : MonoBehaviour
{
	public static GameData Data;
	public static DataManager Instance;
	
	private const string FILE_NAME = "save.xml";
	
	private XmlSerializer _serializer = new XmlSerializer(typeof(GameData));
	
	private string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}
	
	void Awake()
	{
		Instance = this;
		
		if(File.Exists(FilePath))
		{
			using(FileStream file = File.OpenRead(FilePath))
			{
				Data = (GameData)_serializer.Deserialize(file);
			}
		}
		else
		{
			Data = GameData.Defaults();
		}
	}
	
	public void Save()
	{
		foreach(TipsController tips in FindObjectsOfType<TipsController>())
		{
			Data.tipDataList = tips.Save(Data.tipDataList);
		}
		
		using(FileStream file = File.Create(FilePath))
		{
			_serializer.Serialize(file, Data);
		}
	}
	
	void OnApplicationQuit()
	{
		Save();
	}
	
	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}
	
	public void ShowLeaderBoardUI()
	{
		Social.ShowLeaderboardUI();
	}
	
	public void Reset()
	{
		Data = GameData.Defaults();
		Save();
	}
}
