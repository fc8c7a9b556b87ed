using UnityEngine;

public class FeedBackManager
{
	private static FeedBackManager sInstance = new FeedBackManager ();
	public static FeedBackManager Instance{
		get {
			return sInstance;
		}
	}

	// Silences every sound of the game while a match is paused or finished, and brings it back
	public void MuteAudio (bool mute)
	{
		AudioListener.volume = mute ? 0f : 1f;
	}
}
