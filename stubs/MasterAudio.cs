// Stand-in for Master Audio: no sound is played; it keeps and prints what is muted.
using System;

public static class MasterAudio
{
	public static bool EverythingMuted { get; private set; }
	public static bool PlaylistsMuted { get; private set; }

	public static void MuteEverything()
	{
		EverythingMuted = true;
		Console.WriteLine("MasterAudio: everything muted");
	}

	public static void UnmuteEverything()
	{
		EverythingMuted = PlaylistsMuted = false;
		Console.WriteLine("MasterAudio: everything unmuted");
	}

	public static void MuteAllPlaylists()
	{
		PlaylistsMuted = true;
		Console.WriteLine("MasterAudio: playlists muted");
	}
}
