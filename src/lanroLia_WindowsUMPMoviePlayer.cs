using System;
using UnityEngine;

/// <summary>
/// Drives the UMP media player for VideoSetup. Positions and durations are in milliseconds; the
/// Action fields are set by VideoSetup and raised from the player's events.
/// </summary>
public class lanroLia_WindowsUMPMoviePlayer : MonoBehaviour {

	public UniversalMediaPlayer ump;
	[Tooltip("Object that shows the video, visible only while the player screen is up")]
	public GameObject videoScreen;

	public Action OnReady;
	public Action OnVideoFirstFrameReady;
	public Action OnEnd;
	public Action OnVideoError;

	void Start(){
		ump.AddPreparedEvent (() => { if (OnReady != null) OnReady (); });
		ump.AddImageReadyEvent ((Texture2D frame) => { if (OnVideoFirstFrameReady != null) OnVideoFirstFrameReady (); });
		ump.AddEndReachedEvent (() => { if (OnEnd != null) OnEnd (); });
		ump.AddEncounteredErrorEvent (() => { if (OnVideoError != null) OnVideoError (); });
	}

	public bool isPlaying {
		get { return ump.IsPlaying; }
	}

	/// <summary>Opens a stream or a "file://" url; OnReady follows once it is prepared.</summary>
	public void Load(string url){
		ump.Path = url;
		ump.Prepare ();
	}

	public void Play(){
		ump.Play ();
	}

	public void Pause(){
		ump.Pause ();
	}

	public void Stop(){
		ump.Stop ();
	}

	public void UnLoad(){
		ump.Release ();
	}

	public int GetDuration(){
		return (int)ump.Length;
	}

	public int GetSeekPosition(){
		return (int)ump.Time;
	}

	public float GetCurrentSeekPercent(){
		return ump.Position * 100f;
	}

	/// <param name="volume">0 (mute) to 1.</param>
	public void SetVolume(float volume){
		ump.Volume = volume * 100f;
	}

	/// <summary>Shows the video screen when entering the player, hides it when switching back to the menu.</summary>
	public void menuSwitch(bool switchBack){
		if (videoScreen != null) {
			videoScreen.SetActive (!switchBack);
		}
	}
}
