using UnityEngine;

/// <summary>
/// A screen of the UI. Without anim it shows or hides at once; with anim it slides in from the
/// right, or out to the left and is then switched off.
/// </summary>
public class UIScreen : MonoBehaviour
{
	public eUIScreenType screenType;
	public bool shown;
	public float slideDuration = 0.3f;
	
	protected Transform _transform;
	
	protected virtual void Awake()
	{
		_transform = transform;
	}
	
	public virtual void Show(bool anim = false)
	{
		shown = true;
		DG.Tweening.DOTween.Kill(_transform);
		
		if(anim)
		{
			Utils.SetLocalX(_transform, Screen.width);
			Utils.SlideX(_transform, slideDuration, 0, true);
		}
		else
		{
			Utils.SetLocalX(_transform, 0);
			gameObject.SetActive(true);
		}
	}
	
	public virtual void Hide(bool anim = false)
	{
		shown = false;
		DG.Tweening.DOTween.Kill(_transform);
		
		if(anim)
		{
			Utils.SlideX(_transform, slideDuration, -Screen.width, false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
