/*
 * Runs the tutorial tips. Load maps each GameTip by its tip type, hides them, copies in the saved
 * TipData and decides whether any tips remain to show. ShowTip, optionally after a delay, hides
 * other tips, shows the requested one and pauses the game. A swipe whose gesture matches the tip's
 * touch type hides it; when the hide finishes, the game unpauses and the gesture is replayed to
 * the touch controller. Save writes the shown flags back into the save list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TipData
{
	public eTipType type;
	public eTouchType touchType;
	public bool Shown;
}

public class TipsController : MonoBehaviour, ILoadable {
	
	public GameTip[] gameTips;
	
	public MyEventDispatcher OnShowMinionTipsChanged = new MyEventDispatcher();
	
	private eTipType _currentTip;
	private eTipType _tipMinionType = eTipType.INVALID;
	private Hashtable _tipsHash = new Hashtable();
	
	private bool _showMinionTips;
	
	private static TipsController _instance;
	
	public bool ShowTips { get; set; }
	
	public bool Paused { get; set; }
	
	/// <summary>
	/// Dispatches OnShowMinionTipsChanged only when the value actually changes.
	/// </summary>
	public bool ShowMinionTips
	{
		get{return _showMinionTips;}
		set{

			bool temp = _showMinionTips;
			_showMinionTips = value;

			if(temp!=_showMinionTips)
			{
				OnShowMinionTipsChanged.Dispatch(value);
			}
		}
	}
	
	public eTipType CurrentTipType
	{
		get{return _currentTip;}
	}
	
	// Use this for initialization
	void Awake()
	{
		if(_instance!=null)
		Destroy(_instance);
		
		_instance = this;
		
		Paused = false;
		
		_tipsHash = new Hashtable();
		
		_currentTip = eTipType.INVALID;
	}
	
	/// <summary>
	/// Only runs when ShowTips is on. Each table GameTip's Shown flag is copied into every list
	/// entry of the same type, and the same list is returned.
	/// </summary>
	public List<TipData> Save(List<TipData> tipsData)
	{
		if(ShowTips)
		{
			foreach(eTipType element in _tipsHash.Keys)
			{
				for(int i =0;i<tipsData.Count;i++)
				{
					if(tipsData[i].type == ((GameTip)_tipsHash[element]).data.type)
					{
						if(tipsData[i].Shown != ((GameTip)_tipsHash[element]).data.Shown)
						{
							tipsData[i].Shown = ((GameTip)_tipsHash[element]).data.Shown;
						}
					}
				}
			}
		}
		
		return tipsData;
	}
	
	public void Load()
	{
		List<TipData> tips = DataManager.Data.tipDataList;
		int count;
		
		for(count=0;count<gameTips.Length;count++)
		{
			_tipsHash[gameTips[count].data.type] = gameTips[count];
			gameTips[count].onHidecomplete.AddListener += OnTipHideComplete;
			gameTips[count].Hide(false);
		}
		
		ShowTips = false;
		ShowMinionTips = false;
		
		// Each saved entry replaces its GameTip's data, so both share one object. Indexes 1 to 3
		// are treated as enemy tips: with Shown flags [true, true, false, false], the type at
		// index 2 becomes _tipMinionType.
		for(count=0;count<tips.Count;count++)
		{
			if(!ShowTips && !tips[count].Shown)
			{
				ShowTips = true;
			}
			
			if(!ShowMinionTips && count>0 && count<4 && !tips[count].Shown)
			{
				_tipMinionType = tips[count].type;
				ShowMinionTips = true;
			}
			
			((GameTip)_tipsHash[tips[count].type]).data = tips[count];
		}
		
		GameManager.Instance.touchController.OnSwipe.AddListener += OnSwipe;
		
		GameManager.Instance.uiGame.powerModeChanged.AddListener += OnPowerModeChanged; 
	}
	
	public void UpdateShowMinionsTips()
	{
		if(_tipMinionType != eTipType.INVALID)
		{
			// Steps to the next enum value. When it reaches 4, ShowMinionTips turns off while
			// _tipMinionType still takes the new value.
			int pos = (int)_tipMinionType;
			pos++;
			
			if(pos>=4)
			{
				ShowMinionTips = false;
			}
			
			_tipMinionType = (eTipType)pos;
		}
	}
	
	private void OnPowerModeChanged(params object[] args)
	{
		// Reacts only to a tip waiting for POWER_MODE_CLICK. When args[0] is true, the game
		// unpauses and, if tips are on, the tip hides at once.
		if(_currentTip != eTipType.INVALID && ((GameTip)_tipsHash[_currentTip]).data.touchType == eTouchType.POWER_MODE_CLICK)
		{
			if((bool)args[0])
			{
				GameManager.Instance.SetPause(false);
				if(!ShowTips)
				{
					return;
				}
				
				((GameTip)_tipsHash[_currentTip]).Hide(false);
			}
		}
	}
	
	private void OnSwipe(params object[] args)
	{
		if(Paused || !ShowTips)
		{
			return;
		}
		
		if(_currentTip != eTipType.INVALID)
		{
			// args[1] is the gesture type; only a gesture matching the current tip closes it.
			eTouchType type = (eTouchType)args[1];
			if(type == ((GameTip)_tipsHash[_currentTip]).data.touchType)
			{
				HideTip(((GameTip)_tipsHash[_currentTip]).data.type);
			}
		}
	}
	
	public void ShowTip(eTipType id, float delay = 0f, eTouchType type = eTouchType.USER_CLICK)
	{
		// Does nothing if tips are off, the id has no GameTip, or the tip was already shown.
		if(ShowTips && _tipsHash[id]!=null && !((GameTip)_tipsHash[id]).data.Shown)
		{
			if(delay > 0)
			{
				_instance.WaitFunc(id, delay, type);
			}
			else
			{
				ShowTipFunc(id, type);
			}
		}
	}
	
	/// <summary>
	/// Returns false only when the tip could still be shown; tips being off or having no GameTip
	/// count as shown.
	/// </summary>
	public bool CheckIfShown(eTipType id)
	{
		if(ShowTips && _tipsHash[id]!=null && !((GameTip)_tipsHash[id]).data.Shown)
		{
			return false;
		}
		
		return true;
	}
	
	private void WaitFunc(eTipType id, float delay, eTouchType type)
	{
		StartCoroutine(DelayShowTip(id, delay, type));
	}
	
	private IEnumerator DelayShowTip(eTipType id, float secs, eTouchType type)
	{
		yield return new WaitForSeconds(secs);
		ShowTipFunc(id, type);
	}
	
	private void ShowTipFunc(eTipType id, eTouchType type)
	{
		if(id == eTipType.BASIC_ENEMY || id == eTipType.ROTATE_ENEMY || id == eTipType.SPECIAL_ENEMY)
		{
			UpdateShowMinionsTips();
		}
		
		HideOthers(id);
		
		_currentTip = id;
		
		// If the GameTip refuses because it was already shown, no pause happens and its touch type
		// stays as is.
		if(_currentTip != eTipType.INVALID && ((GameTip)_tipsHash[_currentTip]).ShowTip()!=eTipType.INVALID)
		{
			((GameTip)_tipsHash[_currentTip]).data.touchType = type;
			GameManager.Instance.SetPause(true);
			((GameTip)_tipsHash[_currentTip]).data.Shown = true;
		}
	}
	
	private void OnTipHideComplete(params object[] args)
	{
		GameManager.Instance.SetPause(false);
		// The touch type is read before _currentTip is cleared, since the lookup needs the current
		// tip.
		eTouchType type =((GameTip)_tipsHash[_currentTip]).data.touchType;
		_currentTip = eTipType.INVALID;
		
		GameManager.Instance.touchController.SimulateInput(type);
	}
	
	public void HideTip(eTipType id)
	{
		if(!ShowTips)
			return;
		
		((GameTip)_tipsHash[id]).Hide(true);
	}
	
	private void HideOthers(eTipType exceptionID)
	{
		foreach(eTipType element in _tipsHash.Keys)
		{
			if(exceptionID!=element && ((GameTip)_tipsHash[element]).Showing)
			{
				((GameTip)_tipsHash[element]).Hide(false);
			}
		}
	}
	
	public string GetNextMinionName()
	{
		if(_tipMinionType == eTipType.BASIC_ENEMY)
		{
			return Const.PREFAB_NAME_BASIC_MINION;
		}
		
		if(_tipMinionType == eTipType.ROTATE_ENEMY)
		{
			return Const.PREFAB_NAME_ROTATOR_MINION;
		}
		
		if(_tipMinionType == eTipType.SPECIAL_ENEMY)
		{
			return Const.PREFAB_NAME_SPECIAL_MINION;
		}
		
		return null;
	}
}
