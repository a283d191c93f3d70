using Evtelio;
using Evtelio.Event;
using UnityEngine;

/// <summary>
/// Sits on the VideoDetail screen and handles the end and the error of a video started there:
/// it switches back from the player to VideoDetail, and on an error then shows the error popup.
/// Its Buy button buys the chosen video.
/// </summary>
public class VideoContentPreview : MonoBehaviour {

	public void OnBuyClicked(){
		EvtelioGame.Instance.Purchaser.BuyProductById (DataVOUtils.GetStoreIdentifierFromProduct (VideoSetup.Instance.CurrentProduct));
	}

	public void OnVideoEnded(object sender, VideoEndedEventArgs args){
		if (MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.VideoPlayer) {
			MenuSwitcher.Instance.SwitchViewBack ();
		}
	}

	/// <summary>The popup waits until the detail screen is current again, as it dims that screen.</summary>
	public void OnVideoError(object sender, VideoErrorEventArgs args){
		if (MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.VideoPlayer) {
			MenuSwitcher.Instance.SwitchViewBack (showErrorPopup);
		} else {
			showErrorPopup ();
		}
	}

	void showErrorPopup(){
		MenuSwitcher.Instance.ShowOKPopupDialog (string.Empty, LocalizationSupport.GetString ("downloadFailedDesc"), null);
	}
}
