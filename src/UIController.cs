/*
 * Drives the menu and in-game UI. Awake finds the message box, the sound buttons by tag and every
 * child UIScreen. Start hides all screens before showing the one for the current game state.
 * SetState and SetScreen show the screens of one type and hide the rest, and Escape steps back
 * according to state and screen. SetSound toggles the button groups and MasterAudio muting and
 * stores the mode. Purchase events show or hide the purchase background.
 */
using UnityEngine; 

public class UIController : MonoBehaviour 
{
	public eGameState state;
	public eUIScreenType screenType;
	public GameObject demoText;
	public GameObject backgroundPurchase;
	public MessageBox messageBox; 
	public Camera uiCamera;
	
	private UIGame _uiGame;
	private UIMainMenu _uiMain;
	private Transform _transform;
	
	private GameObject[] _soundOnButtons; 
	private GameObject[] _soundOffButtons;
	private GameObject[] _musicOffButtons;
	 
	private UIScreen[] _screens;
 	
	void Awake()
	{
		_transform = transform;
		 
		messageBox = GameObject.Find("MessageBox").GetComponent<MessageBox>();
		// _soundOnButtons holds objects tagged SoundButtonOFF, and _soundOffButtons holds those
		// tagged SoundButtonON.
		_soundOnButtons = GameObject.FindGameObjectsWithTag("SoundButtonOFF"); 
		_soundOffButtons = GameObject.FindGameObjectsWithTag("SoundButtonON");
		_musicOffButtons = GameObject.FindGameObjectsWithTag("SoundMusicOFF");
		 
		_uiGame = _transform.GetComponentInChildren<UIGame>();
		_uiMain = _transform.GetComponentInChildren<UIMainMenu>();
		backgroundPurchase.SetActive(false);
		_screens = GetComponentsInChildren<UIScreen>();
	}
	
	void Start()
	{
		HideAllScreens();
		SetSound((eSoundMode)DataManager.Data.soundMode);
		// Passing true animates the first screen. SetState does nothing if state already equals
		// GameManager.state, so the serialized state field decides whether any screen shows here.
		SetState(GameManager.state, true);
		
		demoText.SetActive(GameSettings.Instance.level.demoMode);
		IAPAdapter.OnPurchaseComplete.AddListener += OnPurchaseProcessComplete;
		IAPAdapter.OnPurchaseRequestStarted.AddListener += OnPurchaseProcessStart;
	}
	
	void OnDestroy()
	{
		IAPAdapter.OnPurchaseComplete.AddListener -= OnPurchaseProcessComplete;
		IAPAdapter.OnPurchaseRequestStarted.AddListener -= OnPurchaseProcessStart;
	}
	
	private void OnPurchaseProcessComplete(params object[] args)
	{
		bool success = (bool)args[0];
		
		if(!success)
		{
			messageBox.Show(tk2dLocalization.Localize("iap_failed_message"), 0f);
		}
		
		backgroundPurchase.SetActive(false);
	}
	
	private void OnPurchaseProcessStart(params object[] args)
	{
		backgroundPurchase.SetActive(true);
	}
	
	void Update()
	{
		// In the menu, Escape reloads into the main menu from the end or store screen, and it does
		// the same from the end state. In game, it resumes from pause or pauses. Other menu
		// screens ignore it.
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			if(state == eGameState.MENU)
			{
				if(screenType == eUIScreenType.ENDGAME || screenType == eUIScreenType.STORE)
				{
					MainMenu();
				}
			}
			else if(state == eGameState.END_SCREEN)
			{
				MainMenu();
			}
			else if(state == eGameState.IN_GAME)
			{
				if(screenType == eUIScreenType.PAUSE)
				{
					_uiGame.pauseScreen.ResumeGame();
				}
				else
				{
					GameManager.Instance.PauseGameButton();
				}
			}
		}
	}
	
	public void Pause()
	{
		screenType = eUIScreenType.PAUSE;
		_uiGame.pauseScreen.Show();
	}
	
	public void Unpause()
	{
		screenType = eUIScreenType.IN_GAME;
		_uiGame.pauseScreen.Hide();
	}
	
	public void NoSound()
	{
		SetSound(eSoundMode.NO_SOUND);
	}
	
	public void FxOnly()
	{
		SetSound(eSoundMode.FX_ONLY);
	}
	
	public void AllSound()
	{
		SetSound(eSoundMode.ALL);
	}
	
	public void SetSound(eSoundMode soundMode)
	{
		// Each mode shows one button group and hides the other two: NO_SOUND shows the
		// SoundButtonOFF group, FX_ONLY the SoundMusicOFF group, and ALL the SoundButtonON group.
		switch(soundMode)
		{
			case eSoundMode.NO_SOUND:
			
			for(int i = 0; i < _soundOnButtons.Length; i++) 
			{
				_soundOnButtons[i].SetActive(true); 
			}
	
			for(int i = 0; i < _musicOffButtons.Length; i++) 
			{
				_musicOffButtons[i].SetActive(false); 
			}
	
			for(int i = 0; i < _soundOffButtons.Length; i++) 
			{
				_soundOffButtons[i].SetActive(false); 
			}
			
			MasterAudio.MuteEverything();
			
			break;
			
			case eSoundMode.FX_ONLY:
			
			for(int i = 0; i < _soundOnButtons.Length; i++) 
			{
				_soundOnButtons[i].SetActive(false); 
			}
	
			for(int i = 0; i < _musicOffButtons.Length; i++) 
			{
				_musicOffButtons[i].SetActive(true); 
			}
	
			for(int i = 0; i < _soundOffButtons.Length; i++) 
			{
				_soundOffButtons[i].SetActive(false); 
			}
			
			MasterAudio.UnmuteEverything();
			// Unmuting everything first and then muting playlists leaves effects audible with
			// music off.
			MasterAudio.MuteAllPlaylists();
			
			break;
			
			case eSoundMode.ALL:
			
			for(int i = 0; i < _soundOnButtons.Length; i++) 
			{
				_soundOnButtons[i].SetActive(false); 
			}
	
			for(int i = 0; i < _musicOffButtons.Length; i++) 
			{
				_musicOffButtons[i].SetActive(false); 
			}
	
			for(int i = 0; i < _soundOffButtons.Length; i++) 
			{
				_soundOffButtons[i].SetActive(true); 
			}
			
			MasterAudio.UnmuteEverything();
			
			break;
		}
		
		// The mode is saved even for a value matching no case, which changes no buttons.
		DataManager.Data.soundMode = (int)soundMode; 
	}
	
	public void ShowAchievements()
	{
		DataManager.Instance.ShowAchievementsUI();
	}
	
	public void ResetAchievements()
	{
		DataManager.Instance.Reset();
	}
	
	public void RemoveAds()
	{
		if(!IAPAdapter.BuyRemoveAds())
		{
			// Shows a failure message only when BuyRemoveAds returns false at once; later failures
			// arrive through OnPurchaseProcessComplete.
			GameManager.Instance.uiController.messageBox.Show(tk2dLocalization.Localize("iap_failed_message"), 0f);
		}
	}
	
	public void RestoreTransactions()
	{
		IAPAdapter.RetreaveIAPs();
	}

	public void ShowBoards()
	{
		DataManager.Instance.ShowLeaderBoardUI();
	}
	
	public void ShowUnlockables()
	{
		SetScreen(eUIScreenType.STORE, true);
	}

	public void ShowMain()
	{
		SetScreen(eUIScreenType.MAIN, true);
	}
	
	public void SetState(eGameState newState, bool anim = false)
	{
		// The screen only changes when the state does; a state outside the three listed is stored
		// without a screen change.
		if(newState != state)
		{
			if(newState == eGameState.MENU)
			{
				SetScreen(eUIScreenType.MAIN, anim);
			}
			else if(newState == eGameState.IN_GAME)
			{
				SetScreen(eUIScreenType.IN_GAME, anim);
			}
			else if(newState == eGameState.END_SCREEN)
			{
				SetScreen(eUIScreenType.ENDGAME, anim);
			}
			
			state = newState;
		}
	}
	
	private void HideAllScreens()
	{
		for(int i=0;i<_screens.Length;i++)
		{
			_screens[i].Hide(false);
		}
	}
	
	public void SetScreen(eUIScreenType type, bool anim)
	{
		for(int i=0;i<_screens.Length;i++)
		{
			if(_screens[i].screenType == type)
			{
				// Already visible screens are not re-shown, and screenType only updates when a
				// screen is newly shown.
				if(!_screens[i].shown)
				{
					screenType = type;
					_screens[i].Show(anim);
				}
			}
			else if(_screens[i].shown)
			{
				_screens[i].Hide(anim);
			}
		}
	}
	
	private UIScreen GetScreen(eUIScreenType type)
	{
		for(int i=0;i<_screens.Length;i++)
		{
			if(_screens[i].screenType == type)
			{
				return _screens[i];
			}
		}
		
		return null;
	}
	
	public void MainMenu()
	{
		// Both scene reloads set the static GameManager.state first, so Start in the reloaded
		// scene picks the matching screen.
		GameManager.state = eGameState.MENU;
		GameManager.Instance.ReloadScene();
	}
	
	public void PlayGame()
	{
		if(GameManager.state == eGameState.END_SCREEN)
		{
			GameManager.state = eGameState.IN_GAME;
			GameManager.Instance.ReloadScene();
		}
		else
		{
			GameManager.Instance.RunGame();
		}
	}
	
	/// <summary>
	/// Expects four ints in args, in the order of UIEndScreen.SetScores, and needs an ENDGAME
	/// screen that is a UIEndScreen.
	/// </summary>
	public void OnScoreUpdated(params object[] args)
	{
		(GetScreen(eUIScreenType.ENDGAME) as UIEndScreen).SetScores((int)args[0], (int)args[1], (int)args[2], (int)args[3]);
	}
	
	public UIGame uiGame { get { return _uiGame; } }
	public UIMainMenu uiMain { get { return _uiMain; } }
}
