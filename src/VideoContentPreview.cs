using Evtelio;
using Evtelio.Event;
using Evtelio.UI;

/// <summary>
/// The VideoDetail screen's ViewController. It handles the end and the error of a video started
/// there: it switches back from the player to VideoDetail, and on an error then shows the error popup.
/// Its Buy button buys the chosen video. Going back aborts a video that is still loading.
/// </summary>
public class VideoContentPreview : ViewController {

	public override void OnVRBackButtonInteractionDetected(){
		VideoSetup.Instance.StopBuffering ();
		base.OnVRBackButtonInteractionDetected ();
	}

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
