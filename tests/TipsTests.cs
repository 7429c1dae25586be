/*
 * Checks TipsController, which sits on the GameManager object. A shown tip pauses the game at time
 * scale 0 until its own gesture or the power-mode button closes it. Minion tips come in a fixed
 * order, and a tip once shown is recorded and kept in save.xml.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TipsTests
{
	private static TipsController Tips { get { return GameManager.Instance.GetComponent<TipsController>(); } }

	/// <summary>
	/// A tip counts as showing while its text renderer is enabled; tips are found under the name
	/// Tip followed by a number.
	/// </summary>
	private static bool Showing(int tip)
	{
		return Play.Find<GameTip>("Tip" + tip).GetComponentInChildren<tk2dTextMesh>().renderer.enabled;
	}

	[Fact]
	public void TipPausesUntilItsGestureWhichIsThenReplayed()
	{
		Play.Start();
		GameManager.Instance.RunGame();
		List<object[]> swipes = new List<object[]>();
		GameManager.Instance.touchController.OnSwipe.AddListener += args => swipes.Add(args);
		Assert.True(Tips.ShowMinionTips);
		Assert.Equal(Const.PREFAB_NAME_BASIC_MINION, Tips.GetNextMinionName());

		// Shown with no delay, and closed only by an upward swipe.
		Tips.ShowTip(eTipType.BASIC_ENEMY, 0f, eTouchType.USER_SWIPE_UP);
		Host.Frames(30);
		Assert.True(Showing(1));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Tips.CheckIfShown(eTipType.BASIC_ENEMY));
		Assert.Equal(Const.PREFAB_NAME_ROTATOR_MINION, Tips.GetNextMinionName());

		// A right swipe is the wrong gesture, so the tip stays up.
		Host.Press(0, 0);
		Host.Frame();
		Host.Release(300, 0);
		Host.Frames(30);
		Assert.True(Showing(1));

		Host.Press(0, 0);
		Host.Frame();
		Host.Release(0, 300);
		Host.Frames(30);
		Assert.False(Showing(1));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(eTipType.INVALID, Tips.CurrentTipType);
		// The closing swipe is passed on to listeners with its type and true, where a plain swipe
		// carries false.
		Assert.Equal(new object[] { eTouchType.USER_SWIPE_UP, true }, new[] { swipes[swipes.Count - 1][1], swipes[swipes.Count - 1][2] });
	}

	[Fact]
	public void PowerModeClosesAPowerModeTip()
	{
		Play.Start();
		GameManager.Instance.RunGame();
		Tips.ShowTip(eTipType.SPECIAL_ENEMY, 0f, eTouchType.POWER_MODE_CLICK);
		Host.Frames(30);
		Assert.Equal(0f, Time.timeScale);

		Host.Send("InGame", "OnPowerModeButtonClick");
		Host.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Showing(3));
	}

	[Fact]
	public void MinionTipsGoInTurnUntilAllAreShown()
	{
		Play.Start();
		// Each minion tip shown moves GetNextMinionName on: basic, rotator, special, then null
		// once all three are shown.
		Tips.ShowTip(eTipType.BASIC_ENEMY);
		Tips.ShowTip(eTipType.ROTATE_ENEMY);
		Assert.Equal(Const.PREFAB_NAME_SPECIAL_MINION, Tips.GetNextMinionName());
		Assert.True(Tips.ShowMinionTips);
		Tips.ShowTip(eTipType.SPECIAL_ENEMY);
		Assert.False(Tips.ShowMinionTips);
		Assert.Null(Tips.GetNextMinionName());
	}

	[Fact]
	public void TipIsShownOnceAndKeptInTheSave()
	{
		string data = Play.Start();
		Tips.ShowTip(eTipType.MOVEMENT);
		// A click at a single point closes the movement tip.
		Host.Press(0, 0);
		Host.Frame();
		Host.Release(0, 0);
		Host.Frames(30);
		Assert.Equal(1f, Time.timeScale);

		// Asking again for a tip already shown neither pauses the game nor shows the tip.
		Tips.ShowTip(eTipType.MOVEMENT);
		Host.Frames(30);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Showing(0));

		Host.Send("UI", "MainMenu");
		// Going to the main menu writes the save, which then holds the shown flag.
		Host.Frames(2);
		Assert.True(Tips.CheckIfShown(eTipType.MOVEMENT));
		Assert.False(Tips.CheckIfShown(eTipType.BASIC_ENEMY));
		Assert.Contains("<Shown>true</Shown>", File.ReadAllText(Path.Combine(data, "save.xml")));
	}
}
