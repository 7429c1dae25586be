using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's localization table: Resources/Localization/&lt;language&gt;.txt, one "key = value" a line.
/// Setting currentLanguage loads its table and relocalizes every tk2dLocalize. A missing key
/// stands for itself.
/// </summary>
public class tk2dLocalization : MonoBehaviour
{
	public static tk2dLocalization instance;
	
	private string _language;
	private Dictionary<string, string> _table = new Dictionary<string, string>();
	
	void Awake()
	{
		instance = this;
		currentLanguage = "English";
	}
	
	public string currentLanguage
	{
		get { return _language; }
		set
		{
			_language = value;
			_table.Clear();
			TextAsset asset = Resources.Load("Localization/" + value) as TextAsset;
			
			if(asset != null)
			{
				foreach(string line in asset.text.Split('\n'))
				{
					int split = line.IndexOf('=');
					
					if(split > 0)
					{
						_table[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
					}
				}
			}
			
			foreach(tk2dLocalize localize in FindObjectsOfType<tk2dLocalize>())
			{
				localize.gameObject.SendMessage("OnLocalize", this);
			}
		}
	}
	
	public string Get(string key)
	{
		string value;
		return _table.TryGetValue(key, out value) ? value : key;
	}
	
	public static string Localize(string key)
	{
		return instance.Get(key);
	}
}
