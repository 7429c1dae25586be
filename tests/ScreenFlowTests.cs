/*
 * Drives the game's screens through Host: each test starts a fresh level with Play.Start, sends UI
 * messages or keys, and advances frames so transitions can finish. It then checks which named
 * objects are active, along with the game state, the time scale and the save file. The game keeps
 * static state such as GameManager.state, DataManager.Data and Time.timeScale, so each test begins
 * with Play.Start, and a level reload shows up as a new GameManager.Instance.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenFlowTests
{
	/// <summary>
	/// Read on every use, since reloading the level replaces GameManager.Instance and with it the
	/// controller.
	/// </summary>
	private static UIController Ui { get { return GameManager.Instance.uiController; } }

	[Fact]
	public void MenuPlayPauseResumeEndScreenAndBackByReloading()
	{
		Play.Start();
		Assert.True(Play.Active("MainMenu"));

		Host.Send("UI", "PlayGame");
		// Thirty frames give the screen change time to finish before the checks.
		Host.Frames(30);
		Assert.Equal(eGameState.IN_GAME, GameManager.state);
		Assert.True(Play.Active("InGame"));
		Assert.False(Play.Active("MainMenu"));
		Assert.True(Play.Find<Factory>("Factory").enabled);

		Host.Send("Game", "PauseGameButton");
		Host.Frame();
		Assert.True(Play.Active("Pause"));
		// Pausing freezes play by setting the time scale to 0, and resuming puts it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Host.Send("Pause", "ResumeGame");
		Host.Frame();
		Assert.False(Play.Active("Pause"));
		Assert.Equal(1f, Time.timeScale);

		// GameOver(score, height) is called directly instead of playing through to a loss.
		GameManager.Instance.GameOver(100, 200);
		Host.Frames(30);
		Assert.True(Play.Active("EndScreen"));
		Assert.False(Play.Active("InGame"));

		GameManager played = GameManager.Instance;
		Host.Send("UI", "PlayGame");
		Host.Frames(30);
		// Playing again from the end screen reloads the level, which shows as a different
		// GameManager instance.
		Assert.NotSame(played, GameManager.Instance);
		Assert.True(Play.Active("InGame"));
		Assert.True(Play.Find<Factory>("Factory").enabled);

		Host.Send("UI", "MainMenu");
		Host.Frames(30);
		Assert.Equal(eGameState.MENU, GameManager.state);
		Assert.True(Play.Active("MainMenu"));
		// Back at the menu the Factory is still in the scene but disabled.
		Assert.False(Play.Find<Factory>("Factory").enabled);

		Host.Send("UI", "ShowUnlockables");
		Host.Frames(30);
		Assert.True(Play.Active("Store"));
		Host.Send("UI", "ShowMain");
		Host.Frames(30);
		Assert.True(Play.Active("MainMenu"));
		Assert.False(Play.Active("Store"));
	}

	[Fact]
	public void EscapeInEachState()
	{
		Play.Start();
		GameManager first = GameManager.Instance;
		Host.Key(KeyCode.Escape);
		Host.Frame();
		// At the main menu Escape does nothing, so the same GameManager is still there.
		Assert.Same(first, GameManager.Instance);
		Assert.True(Play.Active("MainMenu"));

		Ui.ShowUnlockables();
		Host.Key(KeyCode.Escape);
		Host.Frames(2);
		// From the store, Escape reloads the level, giving a new GameManager, and lands on the
		// main menu.
		Assert.NotSame(first, GameManager.Instance);
		Assert.True(Play.Active("MainMenu"));

		GameManager.Instance.RunGame();
		// In game Escape toggles pause, so two presses pause and then resume.
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.True(Play.Active("Pause"));
		Assert.Equal(0f, Time.timeScale);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.False(Play.Active("Pause"));
		Assert.Equal(1f, Time.timeScale);

		GameManager.Instance.GameOver(10, 10);
		// On the end screen Escape goes back to the menu state.
		Host.Key(KeyCode.Escape);
		Host.Frames(30);
		Assert.Equal(eGameState.MENU, GameManager.state);
		Assert.True(Play.Active("MainMenu"));
	}

	[Fact]
	public void SetStateToTheSameStateLeavesTheScreens()
	{
		Play.Start();
		Ui.ShowUnlockables();
		Host.Frames(30);
		// The state is already MENU, so SetState changes nothing and the store stays up instead of
		// the main menu.
		Ui.SetState(eGameState.MENU);
		Host.Frames(30);
		Assert.True(Play.Active("Store"));
		Assert.False(Play.Active("MainMenu"));
	}

	[Fact]
	public void SoundModesSwitchButtonsAndAudioAndAreRestoredAtStart()
	{
		// The data folder is kept so that the restart below reads the same save.
		string data = Play.Start();
		Host.Send("UI", "FxOnly");
		Host.Frame();
		Assert.True(Play.Active("MusicOff"));
		Assert.False(Play.Active("SoundOff") || Play.Active("SoundOn"));
		Assert.False(MasterAudio.EverythingMuted);
		Assert.True(MasterAudio.PlaylistsMuted);

		Host.Send("UI", "NoSound");
		Host.Frame();
		Assert.True(Play.Active("SoundOff"));
		Assert.False(Play.Active("MusicOff") || Play.Active("SoundOn"));
		Assert.True(MasterAudio.EverythingMuted);

		// Quit writes the save while NO_SOUND is set. The AllSound change after it still reaches
		// the buttons and audio but is not saved, so the restart brings NO_SOUND back.
		Host.Quit();
		Host.Send("UI", "AllSound");
		Host.Frame();
		Assert.True(Play.Active("SoundOn"));
		Assert.False(MasterAudio.EverythingMuted);

		Play.Start(null, data);
		Assert.Equal((int)eSoundMode.NO_SOUND, DataManager.Data.soundMode);
		Assert.True(Play.Active("SoundOff"));
		Assert.True(MasterAudio.EverythingMuted);
	}

	[Fact]
	public void SaveFileMissingGivesDefaultsAndPresentIsRead()
	{
		// A fresh folder has no save.xml, so the defaults apply: all sound and four tips, with
		// nothing written until Quit.
		string data = Play.Start();
		Assert.Equal((int)eSoundMode.ALL, DataManager.Data.soundMode);
		Assert.Equal(4, DataManager.Data.tipDataList.Count);
		Assert.False(File.Exists(Path.Combine(data, "save.xml")));

		DataManager.Data.highScore = 42;
		Host.Quit();
		Assert.True(File.Exists(Path.Combine(data, "save.xml")));
		// Clearing the in-memory data makes the restart take the high score from the file.
		DataManager.Data = null;
		Play.Start(null, data);
		Assert.Equal(42, DataManager.Data.highScore);
	}

	[Fact]
	public void PurchasesShowTheOverlayWhileRunningThenTheUnpaidMessage()
	{
		Play.Start();
		int overlaysSeen = 0;
		// Counts a purchase request only if the overlay is up at the moment the request starts.
		EventHandler seeOverlay = args => overlaysSeen += Play.Active("PurchaseOverlay") ? 1 : 0;
		IAPAdapter.OnPurchaseRequestStarted.AddListener += seeOverlay;
		try
		{
			Host.Send("UI", "RemoveAds");
			Host.Frame();
			// Clicking the message box closes the first purchase's message before the restore is
			// sent.
			Host.Send("MessageBox", "OnClick");
			Host.Frames(30);
			Host.Send("UI", "RestoreTransactions");
			Host.Frames(30);
		}
		finally
		{
			IAPAdapter.OnPurchaseRequestStarted.AddListener -= seeOverlay;
		}
		// Both requests, RemoveAds and RestoreTransactions, find the overlay showing. Afterwards
		// the overlay is gone and the unpaid message stays visible until it is clicked.
		Assert.Equal(2, overlaysSeen);
		Assert.False(Play.Active("PurchaseOverlay"));
		tk2dTextMesh text = Play.Find<MessageBox>("MessageBox").GetComponentInChildren<tk2dTextMesh>();
		Assert.Equal("The purchase could not be completed.", text.text);
		Assert.True(text.renderer.enabled);

		Host.Send("MessageBox", "OnClick");
		Host.Frames(30);
		Assert.False(text.renderer.enabled);
	}

	[Fact]
	public void AchievementsAndBoardsReachSocialAndResetClearsTheSave()
	{
		string data = Play.Start();
		// The console is captured, because the social calls report there that nothing is shown.
		string output = Play.Output(() =>
		{
			Host.Send("UI", "ShowAchievements");
			Host.Send("UI", "ShowBoards");
			Host.Frame();
		});
		Assert.Contains("achievements are not shown", output);
		Assert.Contains("leaderboards are not shown", output);

		DataManager.Data.highScore = 42;
		Host.Send("UI", "ResetAchievements");
		Host.Frame();
		// Reset clears the high score in memory and writes the save at once.
		Assert.Equal(0, DataManager.Data.highScore);
		Assert.Contains("<highScore>0</highScore>", File.ReadAllText(Path.Combine(data, "save.xml")));
	}

	[Fact]
	public void EndScreenShowsHeightLevelUpScoresAndDeathHint()
	{
		Play.Start();
		// The 900 already earned plus this game's 250 gives the 1150 total. The level reads 1, the
		// high score is this game's 250, and the message box reads Level up!.
		DataManager.Data.totalScore = 900;
		GameManager.Instance.GameOver(250, 573);
		Host.Frames(30);

		UIEndScreen end = Play.Find<UIEndScreen>("EndScreen");
		// A height of 573 is shown as 57 m.
		Assert.Equal("You reached 57 m", end.subdeathText.text);
		Assert.Equal("Level up!", Play.Find<MessageBox>("MessageBox").GetComponentInChildren<tk2dTextMesh>().text);
		ScoreTextContainer scores = Play.Find<ScoreTextContainer>("Scores");
		Assert.Equal(new[] { "250", "1150", "1", "250" }, new[] { scores.blandScoreText.text, scores.totalScoreText.text, scores.levelText.text, scores.highScoreText.text });
		Assert.True(Play.Active("DeathHint"));

		Ui.SetScreen(eUIScreenType.MAIN, false);
		// Leaving the end screen turns its death hint off.
		Assert.False(end.deathHintController.gameObject.activeSelf);
	}
}
