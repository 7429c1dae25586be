using UnityEngine;

public class GameManager : MonoBehaviour
{
	// Static, so it outlives the scene reloads that MainMenu and PlayGame ask for.
	public static eGameState state = eGameState.MENU;
	public static GameManager Instance;
	
	public TouchController touchController;
	public UIController uiController;
	public int finalY;
	
	void Awake()
	{
		Instance = this;
		SetPause(false);
	}
	
	void Start()
	{
		foreach(MonoBehaviour script in FindObjectsOfType<MonoBehaviour>())
		{
			if(script is ILoadable)
			{
				((ILoadable)script).Load();
			}
		}
		
		// PlayGame after the end screen reloads the scene in this state.
		if(state == eGameState.IN_GAME)
		{
			RunGame();
		}
	}
	
	public UIGame uiGame
	{
		get { return uiController.uiGame; }
	}
	
	public void SetPause(bool pause)
	{
		Time.timeScale = pause ? 0f : 1f;
	}
	
	public void PauseGameButton()
	{
		SetPause(true);
		uiController.Pause();
	}
	
	public void RunGame()
	{
		state = eGameState.IN_GAME;
		uiController.SetState(eGameState.IN_GAME, true);
		
		// The factories start disabled and spawn only during a run.
		foreach(Factory factory in FindObjectsOfType<Factory>())
		{
			factory.enabled = true;
		}
	}
	
	/// <summary>
	/// Where the player's code hands over when a run ends: the score and the height reached.
	/// </summary>
	public void GameOver(int score, int height)
	{
		GameData data = DataManager.Data;
		
		finalY = height;
		data.lastScore = score;
		data.totalScore += score;
		
		if(score > data.highScore)
		{
			data.highScore = score;
		}
		
		state = eGameState.END_SCREEN;
		uiController.SetState(eGameState.END_SCREEN, true);
		uiController.OnScoreUpdated(score, data.totalScore, LevelHelper.GetLevel(data.totalScore), data.highScore);
		DataManager.Instance.Save();
	}
	
	public void ReloadScene()
	{
		DataManager.Instance.Save();
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void ShowLevelUpMessage()
	{
		uiController.messageBox.Show(tk2dLocalization.Localize("level_up"));
	}
}
