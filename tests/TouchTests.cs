/*
 * Checks TouchController through Host's press and release. OnPress fires on both the press and the
 * release, and OnSwipe carries the move, its gesture type and a flag. Double clicks are judged by
 * the time between inputs. Play.Start turns double clicks off, so the tests that need them turn
 * them back on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TouchTests
{
	private static List<eTouchType> Gestures()
	{
		List<eTouchType> gestures = new List<eTouchType>();
		// The second OnSwipe argument is the gesture type.
		GameManager.Instance.touchController.OnSwipe.AddListener += args => gestures.Add((eTouchType)args[1]);
		return gestures;
	}

	// A press and a release at the same point, the release in the frame that ends at the given time.
	private static void ClickAt(float time)
	{
		Host.Press(0, 0);
		// Time is advanced to 0.01 s before the target, so the 0.01 s release frame ends exactly
		// at the given time. For example, at 2.5 s, asking for 10 gives a 7.49 s frame.
		Host.Frame(time - Time.timeSinceLevelLoad - 0.01f);
		Host.Release(0, 0);
		Host.Frame(0.01f);
	}

	[Fact]
	public void PressHeldThenReleasedGivesOnPressThenTheSwipe()
	{
		Play.Start();
		TouchController touch = GameManager.Instance.touchController;
		List<string> events = new List<string>();
		object[] swipe = null;
		touch.OnPress.AddListener += args => events.Add("press " + args[0]);
		touch.OnSwipe.AddListener += args => { events.Add("swipe"); swipe = args; };

		Host.Press(100, 100);
		Host.Frames(15);
		Assert.Equal(new[] { "press True" }, events);

		Host.Release(160, 100);
		Host.Frame();
		// Releasing fires OnPress with false before OnSwipe.
		Assert.Equal(new[] { "press True", "press False", "swipe" }, events);
		// The 60-pixel move to the right reads back as 3600 on x.
		Assert.Equal(3600f, ((Vector2)swipe[0]).x, 1);
		Assert.Equal(eTouchType.USER_SWIPE_RIGHT, swipe[1]);
		Assert.Equal(false, swipe[2]);
	}

	[Fact]
	public void GetTouchTypeSortsClicksAndTheFourSwipes()
	{
		// A 100-pixel move still counts as a click, and the diagonal (1000, 1000) goes to the
		// horizontal swipe.
		Assert.Equal(eTouchType.USER_CLICK, TouchController.GetTouchType(new Vector2(100, 0)));
		Assert.Equal(eTouchType.USER_SWIPE_LEFT, TouchController.GetTouchType(new Vector2(-1000, 10)));
		Assert.Equal(eTouchType.USER_SWIPE_RIGHT, TouchController.GetTouchType(new Vector2(1000, 1000)));
		Assert.Equal(eTouchType.USER_SWIPE_UP, TouchController.GetTouchType(new Vector2(10, 1000)));
		Assert.Equal(eTouchType.USER_SWIPE_DOWN, TouchController.GetTouchType(new Vector2(10, -1000)));
		// NormalizeSwipe keeps the longer axis as a unit vector and gives zero for zero.
		Assert.Equal(new Vector2(0, 1), TouchController.NormalizeSwipe(new Vector2(3, 4)));
		Assert.Equal(new Vector2(-1, 0), TouchController.NormalizeSwipe(new Vector2(-5, 2)));
		Assert.Equal(Vector2.zero, TouchController.NormalizeSwipe(Vector2.zero));
	}

	[Fact]
	public void DoubleClickIsMeasuredFromTheLastInputsOwnTime()
	{
		Play.Start();
		TouchController.doubleClickEnabled = true;
		List<eTouchType> gestures = Gestures();

		// Gaps of 0.2 s and 0.3 s make double clicks, while the 9.8 s gap between the pairs does
		// not.
		ClickAt(10f);
		ClickAt(10.2f);
		ClickAt(20f);
		ClickAt(20.3f);

		Assert.Equal(new[] { eTouchType.USER_CLICK, eTouchType.USER_DOUBLE_CLICK, eTouchType.USER_CLICK, eTouchType.USER_DOUBLE_CLICK }, gestures);
	}

	[Fact]
	public void ClickRightAfterASwipeIsNoDoubleClick()
	{
		Play.Start();
		TouchController.doubleClickEnabled = true;
		List<eTouchType> gestures = Gestures();

		Host.Press(0, 0);
		Host.Frame();
		Host.Release(300, 0);
		Host.Frame();
		// A click 0.1 s after a swipe stays a single click.
		ClickAt(Time.timeSinceLevelLoad + 0.1f);

		Assert.Equal(new[] { eTouchType.USER_SWIPE_RIGHT, eTouchType.USER_CLICK }, gestures);
	}
}
