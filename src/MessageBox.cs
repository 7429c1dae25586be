/*
 * Zooms the box between _zoomZero and full scale with DOTween and turns its text and background
 * renderers off whenever it is closed. Show kills any running tween first, so a pending OnComplete
 * from a hide cannot switch the renderers off again. Clicks are accepted only after the show tween
 * ends. An animated Hide dispatches onHidecomplete when the zoom-out finishes; a Hide without
 * animation switches the renderers off at once and dispatches nothing.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A text on a background that zooms in on Show and out on Hide, on game time. Once shown it
/// closes on a click, unless a subclass turns _clickToClose off.
/// </summary>
public class MessageBox : MonoBehaviour
{
	public MyEventDispatcher onHidecomplete = new MyEventDispatcher();
	
	protected Transform _tf;
	protected tk2dTextMesh _text;
	protected tk2dBaseSprite _background;
	protected Vector3 _zoomZero = Vector3.zero;
	protected float _animDuration = 0.3f;
	protected bool _clickToClose = true;
	protected bool _clickActive;
	protected bool _shown;
	
	protected virtual void Awake()
	{
		_tf = transform;
		_text = GetComponentInChildren<tk2dTextMesh>();
		_background = GetComponentInChildren<tk2dBaseSprite>();
		
		_tf.localScale = _zoomZero;
		_text.renderer.enabled = _background.renderer.enabled = false;
	}
	
	public virtual void Show(string text = "", float delay = 0.0f)
	{
		if (DOTween.IsTweening (_tf))
			DOTween.Kill (_tf);
		
		_text.renderer.enabled = _background.renderer.enabled = true;
		// An empty text keeps the previous message, so Show() with no arguments reopens the last
		// one.
		if (text != string.Empty)
			_text.text = text;
		
		_tf.localScale = _zoomZero;
		_tf.DOScale (Vector3.one, _animDuration).SetDelay (delay).SetEase (Ease.OutCirc).OnComplete (OnTweenShowComplete);
		
		_shown = true;
	}
	
	public virtual void Hide(bool anim)
	{
		_clickActive = _shown = false;
		
		if (DOTween.IsTweening (_tf))
			DOTween.Kill (_tf);
		
		if (anim)
			_tf.DOScale (_zoomZero, _animDuration).SetEase (Ease.OutCirc).OnComplete (OnTweenComplete);
		else
			_text.renderer.enabled = _background.renderer.enabled = false;
	}
	
	protected virtual void OnTweenComplete()
	{
		_text.renderer.enabled = _background.renderer.enabled = false;
		onHidecomplete.Dispatch();
	}
	
	protected void OnTweenShowComplete()
	{
		_clickActive = true;
	}
	
	void OnClick()
	{
		if(_clickToClose && _clickActive)
		{
			Hide(true);
		}
	}
}
