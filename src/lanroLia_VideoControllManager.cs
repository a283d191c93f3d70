using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the video controls of the player screen: the 3D ones in the headset modes, the 2D ones
/// on the flat screen, with the length of the running movie.
/// </summary>
public class lanroLia_VideoControllManager : MonoBehaviour {

	public lanroLia_WindowsUMPMoviePlayer currentMoviePlayer;
	public GameObject vrVideoControls;
	public GameObject flatVideoControls;
	[Tooltip("Shows the movie length as mm:ss")]
	public Text durationText;

	/// <summary>The 3D controls are a panel that fades in in front of the viewer.</summary>
	public void useVRVideoControl(bool useVR){
		vrVideoControls.SetActive (useVR);
		flatVideoControls.SetActive (!useVR);
		if (useVR)
			vrVideoControls.GetComponent<lanroLia_PanelControlLite> ().fadeIn ();
	}

	public void closeAllVideoControls(){
		vrVideoControls.SetActive (false);
		flatVideoControls.SetActive (false);
	}

	public void setDurationOfTheMovie(){
		durationText.text = TimeSpan.FromMilliseconds (currentMoviePlayer.GetDuration ()).ToString (@"mm\:ss");
	}
}
