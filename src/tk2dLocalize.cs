using UnityEngine;

/// <summary>
/// Attaching this script to a sprite or text meshes will allow the on-screen
/// text/sprite to be localized, i.e., changed depending on the current
/// language of the localization tables.
/// </summary>
public class tk2dLocalize : MonoBehaviour
{
	/// <summary>
	/// Identifier used to search the <see cref="tk2dLocalization"/> tables
	/// for suitable localized data
	/// </summary>
	public string key = null;
	
	private string mLanguage = null; // the current language
	private bool mStarted = false; // set in Start()

	private void OnLocalize(tk2dLocalization loc)
	{
		// Skips the work when this language is already applied.
		if (mLanguage != loc.currentLanguage)
		{
			Localize();
		}
	}

	private void OnEnable()
	{
		// OnEnable runs before Start, so on the first enable Start does the work instead.
		if (mStarted && tk2dLocalization.instance != null)
		{
			Localize();
		}
	}

	private void Start()
	{
		mStarted = true;
		if (tk2dLocalization.instance != null)
		{
			Localize();
		}
	}
	
	/// <summary>Performs the actual localization</summary>
	public void Localize()
	{
		tk2dLocalization loc = tk2dLocalization.instance;
		tk2dTextMesh txt = GetComponent<tk2dTextMesh>();
		tk2dSprite sprite = GetComponent<tk2dSprite>();

		// Only before the first localization, the text mesh's own text becomes the key.
		if (string.IsNullOrEmpty(mLanguage) && (string.IsNullOrEmpty(key) && txt != null))
		{
			key = txt.text;
		}
		
		// An empty key clears the text or sprite name.
		string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Get(key);

		// A text mesh wins over a sprite, and Commit rebuilds it.
		if (txt != null)
		{
			txt.text = val;
			txt.Commit();
		}
		else if (sprite != null)
		{
			sprite.SetSprite(val);
		}
		mLanguage = loc.currentLanguage;		
	}
}
