/*
 * End-of-run screen. Showing it enables the death hint, may trigger the level-up message, shows
 * the scores and fills in the height reached. The Twitter and Facebook buttons start coroutines
 * that wait for the end of the frame and capture the whole screen as PNG. Each hands the capture,
 * with a localized score message, to NativeSharing and then destroys the capture texture.
 */
using UnityEngine;
using System.Collections;
 
public class UIEndScreen : UIScreen 
{
	public tk2dTextMesh subdeathText;
	public GameObject LoadingSprite;
	public DeathHitController deathHintController;	
	public tk2dBaseSprite BackgroundScore;

	private RenderTexture _renderTexture;
	private Texture2D _texture;
	private ScoreTextContainer _scoreText;
	
	protected override void Awake()
	{
		base.Awake();
		base.StartCoroutine(Dummy());
		
		_scoreText = GetComponentInChildren<ScoreTextContainer>();
		LoadingSprite.SetActive(false);
		// NativeSharing.HandShake runs one second after Awake through Invoke, which finds the
		// method by name.
		Invoke("HandShake", 1f);
	}	
	
	public override void Show(bool anim)
	{ 
		base.Show(anim);
    	deathHintController.gameObject.SetActive(true);
		
		if(LevelHelper.IsLevelUp)
		{
			GameManager.Instance.ShowLevelUpMessage();
		}
		
		_scoreText.Show(true); 
				
		// finalY is divided by 10 before formatting, so a finalY of 250 shows 25.
		subdeathText.text = string.Format(tk2dLocalization.Localize("height_reached"), GameManager.Instance.finalY/10);
	}
	
	public override void Hide(bool anim)
	{ 
		deathHintController.gameObject.SetActive(false);
		base.Hide(anim);
	}
	
	public void SetScores(int blandScore, int totalscore, int levelscore, int highscore)
	{
		_scoreText.SetScores(blandScore, totalscore, levelscore, highscore);
	}
	
	private void HandShake()
	{
		NativeSharing.HandShake();
	}
		
	private byte[] GrabScreenshot()
     {	  
          // Reading pixels needs rendering to have finished, which is why every caller first
          // yields WaitForEndOfFrame. The texture is kept in _texture so callers can read its size
          // and destroy it.
          _texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
          _texture.filterMode = FilterMode.Bilinear;
          _texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
          _texture.Apply();
          return _texture.EncodeToPNG();
     }
	
	private IEnumerator PostToFacebook()
	{
		yield return new WaitForEndOfFrame();
		string mess = string.Format(tk2dLocalization.Localize("share_score"), DataManager.Data.lastScore);
        NativeSharing.PostToFacebook(mess, GrabScreenshot(), _texture.width, _texture.height);
	
        Destroy(_texture);
	}
	
	private IEnumerator PostToTwitter()
	{
		yield return new WaitForEndOfFrame();
		string mess = string.Format(tk2dLocalization.Localize("share_score"), DataManager.Data.lastScore);
        NativeSharing.PostToTwitter(mess, GrabScreenshot(), _texture.width, _texture.height);
	
        Destroy(_texture);
	}
	
	private IEnumerator Dummy()
	{
		// preload for png
		yield return new WaitForEndOfFrame();
		GrabScreenshot();
        Destroy(_texture);
	}

	void OnTwitterButtonClick()
	{
		StartCoroutine(PostToTwitter());
	}
	
	void OnFacebookButtonClick()
	{
		StartCoroutine(PostToFacebook());
	}
}
