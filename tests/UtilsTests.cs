/*
 * Checks the Utils helpers and the tk2d localization: lookups by key for text and sprites, screen
 * rects and snapshots, and tweens run over Host frames. It also covers arrow rotation for
 * gestures, weighted and random draws with their errors, text formats, the internet check through
 * a local proxy, and transform helpers. Tests whose helpers work on scene objects, the
 * localization table or the frame loop start a level first; the pure ones skip that step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class UtilsTests
{
	[Fact]
	public void LabelsAndSpritesTakeTheirTextByKeyAndFollowALanguageChange()
	{
		Play.Start();
		// A label whose own text is a key, and a sprite given a key, are both localized on the
		// next frame.
		tk2dTextMesh own = new GameObject("Own").AddComponent<tk2dTextMesh>();
		own.text = "level_up";
		own.gameObject.AddComponent<tk2dLocalize>();
		tk2dSprite flag = new GameObject("Flag").AddComponent<tk2dSprite>();
		flag.gameObject.AddComponent<tk2dLocalize>().key = "title";
		Host.Frame();
		Assert.Equal("Play", Play.Find<tk2dTextMesh>("PlayButton").text);
		Assert.Equal("Level up!", own.text);
		Assert.Equal("Climb", flag.spriteName);

		// An unknown language takes effect at once, and every label and sprite falls back to its
		// key.
		tk2dLocalization.instance.currentLanguage = "Nowhere";
		Assert.Equal("play", Play.Find<tk2dTextMesh>("PlayButton").text);
		Assert.Equal("level_up", own.text);
		Assert.Equal("title", flag.spriteName);
	}

	[Fact]
	public void MissingKeyStandsForItself()
	{
		Play.Start();
		// A key with no entry is returned as it is.
		Assert.Equal("no_such_key", tk2dLocalization.Localize("no_such_key"));
	}

	[Fact]
	public void BoundsToScreenRectAndTakeSnapshot()
	{
		Play.Start();
		Rect rect = Utils.BoundsToScreenRect(Play.Find<tk2dSprite>("Background"));
		// The level's background sprite maps to this screen rect.
		Assert.Equal(new Rect(70, 380, 500, 200), rect);

		Texture2D snapshot = null;
		// The snapshot is taken only after a frame, so the callback has not run yet. The requested
		// width of 100.7 comes back as 100.
		GameManager.Instance.StartCoroutine(Utils.TakeSnapshot(0, 0, 100.7f, 50, texture => snapshot = texture));
		Assert.Null(snapshot);
		Host.Frame();
		Assert.Equal(new[] { 100, 50 }, new[] { snapshot.width, snapshot.height });
		Assert.Equal(0x89, snapshot.EncodeToPNG()[0]);
	}

	[Fact]
	public void TweenHelpersReachTheirEndValues()
	{
		Play.Start(() => new GameObject("Sprite").AddComponent<tk2dTiledSprite>());
		tk2dTiledSprite sprite = Play.Find<tk2dTiledSprite>("Sprite");
		Transform tf = sprite.transform;

		Utils.SlideX(tf, 0.5f, 100, true);
		Utils.ScaleAnim(tf, 0.5f, 0f, 2f);
		// ScaleAnim sets the start scale at once and keeps z at 1; starting from 0, it ends at 2.
		Assert.Equal(new Vector3(0, 0, 1), tf.localScale);
		Utils.FadeOutSprite(sprite, 0.5f, 0f, true);
		Utils.AnimateDimensions(sprite, new Vector2(50, 10), 0.5f);
		// Thirty-one frames are enough for the 0.5 s tweens to end.
		Host.Frames(31);
		Assert.Equal(100f, tf.localPosition.x);
		Assert.Equal(new Vector3(2, 2, 1), tf.localScale);
		Assert.Equal(0f, sprite.color.a);
		Assert.Equal(new Vector2(50, 10), sprite.dimensions);

		// With a 0.5 s delay the fade-in has not started after 29 frames, and it ends at the given
		// alpha of 0.8 rather than 1.
		Utils.FadeInSprite(sprite, 0.5f, 0.5f, true, 0.8f);
		Host.Frames(29);
		Assert.Equal(0f, sprite.color.a);
		Host.Frames(32);
		Assert.Equal(0.8f, sprite.color.a);

		// Passing false hides the object once the slide ends, but not before.
		Utils.SlideX(tf, 0.5f, 0, false);
		Host.Frames(15);
		Assert.True(tf.gameObject.activeSelf);
		Host.Frames(16);
		Assert.Equal(0f, tf.localPosition.x);
		Assert.False(tf.gameObject.activeSelf);
	}

	[Fact]
	public void ArrowsTurnEachSwipeAndTheInverseTheOtherWay()
	{
		Play.Start(() => new GameObject("Arrow").AddComponent<tk2dSprite>());
		tk2dSprite arrow = Play.Find<tk2dSprite>("Arrow");
		eTouchType[] swipes = { eTouchType.USER_SWIPE_LEFT, eTouchType.USER_SWIPE_RIGHT, eTouchType.USER_SWIPE_UP, eTouchType.USER_SWIPE_DOWN };
		// The up arrow is turned 90 for left, -90 for right, 0 for up and 180 for down.
		float[] angles = { 90, -90, 0, 180 };
		for (int i = 0; i < swipes.Length; i++)
		{
			Utils.SetArrowSprite(arrow, arrow.transform, swipes[i]);
			Assert.Equal(Const.SPRITE_ARROW_UP, arrow.spriteName);
			Assert.Equal(Quaternion.Euler(0, 0, angles[i]), arrow.transform.localRotation);
			Utils.SetArrowSpriteInversed(arrow, arrow.transform, swipes[i]);
			// The inverse adds 180 and wraps anything above 180, so left at 90 gives -90 and down
			// at 180 gives 0.
			Assert.Equal(Quaternion.Euler(0, 0, angles[i] + 180 > 180 ? angles[i] - 180 : angles[i] + 180), arrow.transform.localRotation);
		}
		// A click swaps in the click sprite with no turn.
		Utils.SetArrowSprite(arrow, arrow.transform, eTouchType.USER_CLICK);
		Assert.Equal(Const.SPRITE_CLICK, arrow.spriteName);
		Assert.Equal(Quaternion.Euler(0, 0, 0), arrow.transform.localRotation);
	}

	[Fact]
	public void ChanceHelpersDrawWithinTheirRanges()
	{
		// Only the middle entry has any weight, so the draw returns its value 8 for both the array
		// and the list.
		ProbValues[] weights = { new ProbValues(0f, 7), new ProbValues(1f, 8), new ProbValues(0f, 9) };
		Assert.Equal(8, Utils.RandomIndexWithPercentage(weights));
		Assert.Equal(8, Utils.RandomIndexWithPercentage(weights.ToList()));
		Assert.True(Enum.IsDefined(typeof(eSoundMode), Utils.GetRandomEnum<eSoundMode>()));
		Assert.InRange(Utils.RandomNumber(2f, 3f), 2f, 3f);
		// The 200 draws hold each of the values 1 to 4 and nothing else.
		List<eTouchType> sequence = Utils.GetRandomSequenceList(200);
		Assert.Equal(200, sequence.Count);
		Assert.Equal(new[] { 1, 2, 3, 4 }, sequence.Select(type => (int)type).Distinct().OrderBy(type => type));
	}

	[Fact]
	public void RandomIndexWithPercentageRefusesNullEmptyNegativeAndShortWeights()
	{
		// Null, empty and negative weights are refused with ArgumentException.
		Assert.Throws<ArgumentException>(() => Utils.RandomIndexWithPercentage((ProbValues[])null));
		Assert.Throws<ArgumentException>(() => Utils.RandomIndexWithPercentage(new List<ProbValues>()));
		Assert.Throws<ArgumentException>(() => Utils.RandomIndexWithPercentage(new[] { new ProbValues(-0.5f, 1), new ProbValues(1.5f, 2) }));
		// All-zero weights fall through to a plain Exception, with the message Unexpected for an
		// array and a message beginning Unexpected : for a list.
		Assert.Equal("Unexpected", Assert.Throws<Exception>(() => Utils.RandomIndexWithPercentage(new[] { new ProbValues(0f, 1) })).Message);
		Assert.StartsWith("Unexpected :", Assert.Throws<Exception>(() => Utils.RandomIndexWithPercentage(new List<ProbValues> { new ProbValues(0f, 1) })).Message);
	}

	[Fact]
	public void TextsAndLevelsAbilityDescriptionsBobbleFormatAndLog()
	{
		Play.Start();
		foreach (eSkinAbility ability in Enum.GetValues(typeof(eSkinAbility)))
			Assert.DoesNotContain("ab_desc", Utils.GetAbilityDescription(ability));
		Assert.Equal("Super dash", Utils.GetAbilityDescription(eSkinAbility.SUPER_DASH));
		Assert.Equal("No special ability", Utils.GetAbilityDescription(eSkinAbility.NONE));
		// Points turn into bobbles in steps: 74.9 gives 0, 75 and 99.9 give 1, and 100 gives 2.
		Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { 74.9f, 75f, 99.9f, 100f }.Select(Utils.PointsToBobbleFormat));
		Assert.Equal("hello" + Environment.NewLine, Play.Output(() => Utils.Log("hello")));
	}

	[Fact]
	public void InternetCheckIsTrueThroughAnAnsweringProxyAndFalseWithout()
	{
		// Port 0 lets the system choose a free port, which is read back below for the proxy.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// Answers one request: it reads the headers up to the blank line, then returns 200 with a
		// two-byte body.
		Task.Run(() =>
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				StreamReader request = new StreamReader(stream);
				while (!string.IsNullOrEmpty(request.ReadLine())) { }
				byte[] response = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
				stream.Write(response, 0, response.Length);
			}
		});
		IWebProxy proxy = WebRequest.DefaultWebProxy;
		// Every WebRequest goes through the listener, so the check needs no outside network.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		try
		{
			Assert.True(Utils.CheckForInternetConnection);
			listener.Stop();
			// With the listener stopped the proxy cannot be reached, and the check gives false.
			Assert.False(Utils.CheckForInternetConnection);
		}
		finally
		{
			listener.Stop();
			// The default proxy is process-wide, so it is restored whatever the outcome.
			WebRequest.DefaultWebProxy = proxy;
		}
	}

	[Fact]
	public void TransformHelpersSetAxesConvertVectorsAndRemoveChildrenAtFrameEnd()
	{
		Play.Start(() => { });
		Transform parent = new GameObject("Parent").transform;
		Transform child = new GameObject("Child").transform;
		child.parent = parent;
		new GameObject("Other").transform.parent = parent;

		Utils.SetLocalX(child, 1);
		Utils.SetLocalY(child, 2);
		Utils.SetLocalZ(child, 3);
		Assert.Equal(new Vector3(1, 2, 3), child.localPosition);
		Assert.Equal(new Vector2(1, 2), Utils.Vector3To2(child.localPosition));
		Assert.Equal(new Vector3(1, 2, 5), Utils.Vector2To3(new Vector2(1, 2), 5));

		// The children are removed only at the end of the frame, so both are still there until
		// Host.Frame.
		Utils.RemoveAllChildren(parent);
		Assert.Equal(2, parent.Cast<Transform>().Count());
		Host.Frame();
		Assert.Empty(parent.Cast<Transform>());
	}
}
