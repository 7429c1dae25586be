/*
 * Checks the sharing paths: the end-screen buttons, NativeSharing, AndroidShare and iOSShare. Each
 * share leaves a file named after its target in the working directory, which Play.Start sets to
 * the test's own data folder. AndroidShare also answers with a line of text that the tests
 * compare. Levels built from empty actions keep the game out of the way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShareTests
{
	/// <summary>
	/// Four arbitrary bytes, compared byte for byte with the written files.
	/// </summary>
	private static readonly byte[] Image = { 1, 2, 3, 4 };

	[Fact]
	public void EndScreenButtonsPostAPngScreenshot()
	{
		Play.Start();
		GameManager.Instance.GameOver(250, 500);
		Host.Frames(70);
		Host.Send("EndScreen", "OnTwitterButtonClick");
		Host.Send("EndScreen", "OnFacebookButtonClick");
		Host.Frame();

		foreach (string target in new[] { "twitter", "facebook" })
		{
			byte[] png = File.ReadAllBytes(target + ".png");
			// Checks for a real PNG: the signature must be there, and bytes 16 to 24, where the
			// PNG header holds width and height, must match the fixed screenshot size.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4]);
			Assert.Equal(new byte[] { 0, 0, 2, 128, 0, 0, 3, 192 }, png[16..24]);
		}
	}

	[Fact]
	public void NativeSharingWritesEachTargetsImageAfterHandShake()
	{
		Play.Start(() => { });
		// HandShake comes first, because without it AndroidShare only answers with an error, as
		// the next test shows.
		NativeSharing.HandShake();
		NativeSharing.PostToInstagram("hi", Image, 2, 2);
		NativeSharing.PostToTwitter("hi", Image, 2, 2);
		NativeSharing.PostToFacebook("hi", Image, 2, 2);
		NativeSharing.SendEmail("subject", "body", Image, 2, 2);
		NativeSharing.Copy(Image, 2, 2);
		NativeSharing.Print(Image, 2, 2);

		foreach (string target in new[] { "instagram", "twitter", "facebook", "email", "clipboard" })
			Assert.Equal(Image, File.ReadAllBytes(target + ".png"));
		// Print is answered without writing any file.
		Assert.False(File.Exists("print.png"));
		Assert.Equal("twitter: sent 4 bytes as twitter.png, message \"hi\"", AndroidShare.ShareToSocial(Image, "hi", eApplicationType.TWITTER));
		Assert.StartsWith("email: sent 4 bytes as email.png, from \"your@email.com\"", AndroidShare.SendEmail(Image, "your@email.com", "s", "b"));
		Assert.Equal("email: sent 4 bytes as email.png, from \"your@email.com\", subject \"\", body \"hi\"", AndroidShare.ShareToSocial(Image, "hi", eApplicationType.EMAIL));
		// A type outside the enum gets an error answer instead of a share.
		Assert.StartsWith("error: unknown method", AndroidShare.ShareToSocial(Image, "hi", (eApplicationType)99));
	}

	[Fact]
	public void AndroidShareAnswersAnErrorBeforeHandShake()
	{
		Play.Start(() => { });
		// Clearing the private JavaClassPtr by reflection puts AndroidShare back in the state it
		// has before any HandShake.
		typeof(AndroidShare).GetField("JavaClassPtr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, IntPtr.Zero);
		Assert.StartsWith("error: no AndroidJava object", AndroidShare.CopyToClipboard(Image));
		Assert.StartsWith("error: no AndroidJava object", AndroidShare.ShareToSocial(Image, "hi", eApplicationType.FACEBOOK));
		Assert.False(File.Exists("clipboard.png") || File.Exists("facebook.png"));
	}

	[Fact]
	public void IosShareAnswersCompletedOrCancelledThroughSendMessage()
	{
		Play.Start(() => new GameObject("iOSShare").AddComponent<iOSShare>());
		iOSShare share = Play.Find<iOSShare>("iOSShare");
		List<string> answers = new List<string>();
		share.OnShareCompleted += platform => answers.Add("completed " + platform);
		share.OnShareCancelled += platform => answers.Add("cancelled " + platform);

		share.HandShake();
		share.PostToInstagram("hi", Image, 2, 2);
		share.PostToTwitter("hi", Image, 2, 2);
		share.PostToFacebook("hi", Image, 2, 2);
		share.SendEmail("subject", "hi", Image, 2, 2);
		share.Print(Image, 2, 2);
		share.Copy(Image, 2, 2);
		// A null image with zero size is answered as cancelled rather than completed.
		share.PostToTwitter("hi", null, 0, 0);

		Assert.Equal(new[] { "completed instagram", "completed twitter", "completed facebook", "completed email", "completed print", "completed copy", "cancelled twitter" }, answers);
	}
}
