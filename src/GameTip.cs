/*
 * Pops up a one-time tutorial tip as a scaling message box. ShowTip refuses a tip whose data is
 * already marked shown. Show grows the box from _zoomZero to full size, and Hide either shrinks it
 * or turns its renderers off at once. Showing stays true until the shrink finishes through
 * OnTweenComplete.
 */
using UnityEngine;
using DG.Tweening;

public class GameTip : MessageBox
{
	public TipData data;
	
	protected override void Awake()
	{
		base.Awake();
		_animDuration = 0.4f;
		_clickToClose = false;
		
		data.Shown = false;
	}
	
	public eTipType ShowTip()
	{
		if(data.Shown)
		{
			return eTipType.INVALID;
		}
		
		Show();
		
		data.Shown = Showing = true;
		return data.type;
	}
	
	public override void Show(string text = "", float delay = 0.0f)
	{
		if(_shown)
			return;
		
		if (DOTween.IsTweening (_tf))
			DOTween.Kill (_tf);
		
		_text.renderer.enabled = _background.renderer.enabled = true;
		if (text != string.Empty)
			_text.text = text;
		
		_tf.localScale = _zoomZero;
		// SetUpdate(true) runs the tween on unscaled time, so it still plays while the game is
		// paused.
		if (delay == 0.0f)
			_tf.DOScale (Vector3.one, _animDuration).SetEase (Ease.OutCirc).SetUpdate (true).OnComplete (OnTweenShowComplete);
		else
			_tf.DOScale (Vector3.one, _animDuration).SetDelay (delay).SetEase (Ease.OutCirc).SetUpdate (true).OnComplete (OnTweenShowComplete);
		
		_shown = true;
	}
	
	public override void Hide(bool anim)
	{
		_clickActive = _shown = false;
		if (anim)
		{
			if (DOTween.IsTweening (_tf))
				DOTween.Kill (_tf);
			
			_tf.DOScale (_zoomZero, _animDuration).SetEase (Ease.OutCirc).SetUpdate (true).OnComplete (OnTweenComplete);
		}
		else
			_text.renderer.enabled = _background.renderer.enabled = false;
		
		if (!anim)
		{
			Showing = false;
		}
	}
	
	protected override void OnTweenComplete ()
	{
		Showing = false;
		base.OnTweenComplete ();
	}
	
	public bool Showing {get;set;}
	
}
