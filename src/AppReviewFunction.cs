using System.Collections;
using UnityEngine;

/// <summary>
/// Counts the fully watched videos and, once videosUntilReview is reached, asks once whether
/// the user likes the app and would rate it in the store.
/// </summary>
public class AppReviewFunction : MonoBehaviour
{
    public const string VideoCounterKey = "AppReviewVideoCounter";
    public const string AskedKey = "AppReviewAsked";

    [SerializeField] private int videosUntilReview = 3;

    public int VideoCounter
    {
        get { return PlayerPrefs.GetInt(VideoCounterKey, 0); }
    }

    public void RiseVideoCounter()
    {
        PlayerPrefs.SetInt(VideoCounterKey, VideoCounter + 1);
        PlayerPrefs.Save();

        if (VideoCounter >= videosUntilReview && PlayerPrefs.GetInt(AskedKey, 0) == 0)
        {
            StopAllCoroutines();
            StartCoroutine(AskWhenBackInMenu());
        }
    }

    /// <summary>
    /// The counter rises while the player is still shown, so the question waits for the menu.
    /// </summary>
    private IEnumerator AskWhenBackInMenu()
    {
        yield return new WaitUntil(() => MenuSwitcher.Instance.CurrentScreen != MenuSwitcher.Screen.VideoPlayer);
        yield return new WaitForSeconds(1f);

        MenuSwitcher.Instance.ShowYesNoPopupDialog(LocalizationSupport.GetString("appReviewHead"), LocalizationSupport.GetString("appReviewDesc"),
            AskForRating, Evtelio.Services.GoogleAnalytics.Event.AppReviewWithNoFeedback);
        PlayerPrefs.SetInt(AskedKey, 1);
        PlayerPrefs.Save();
    }

    private void AskForRating()
    {
        MenuSwitcher.Instance.ShowYesNoPopupDialog(LocalizationSupport.GetString("appReviewRateHead"), LocalizationSupport.GetString("appReviewRateDesc"), () =>
        {
            Application.OpenURL(lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus
                ? Evtelio.Const.App.AppStoreLinkOculus
                : Evtelio.Const.App.AppStoreLinkGooglePlay);
        }, Evtelio.Services.GoogleAnalytics.Event.AppReviewLikedButNoRating);
    }
}
