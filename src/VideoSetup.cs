/*
 * A scene singleton that runs video playback. It keeps the product list for the current group
 * type, the selected product's index and its video group, and one playback mode (stream, download
 * or trailer). Play loads a URL or local file into the media player. The player's ready callback
 * starts muted playback after a buffering wait, and a 10-second watchdog turns a missing first
 * frame into an error. The first frame unmutes and switches to the player screen. Natural end,
 * error and user cancel all finish in VideoEnded.
 */
using System.Collections;
using UnityEngine;
using Services.VO;
using Evtelio;
using Calladex;
using System.Linq;
using Evtelio.UI;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.SceneManagement;
using Evtelio.Event;

public class VideoSetup : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; later copies destroy their own component.
    /// </summary>
    static VideoSetup instance;

    [SerializeField] private GvrViewer cardboardRef;
    [SerializeField] private lanroLia_WindowsUMPMoviePlayer currentMediaPlayer;

    [SerializeField]  private Transform OverviewParent;

    [SerializeField]  private lanroLia_VideoControllManager videoControllManager;

    /// <summary>
    /// Chooses which service list CurrentProducts reads; any value other than Coaster or Event
    /// makes CurrentProducts throw.
    /// </summary>
    [SerializeField]
    public ProductGroupType currentGroupType = ProductGroupType.Coaster;

    private Evtelio.Services.ServiceProxy serviceProxy;

    [System.NonSerialized]
    private Services.VO.ProductVideoGroupVO CurrendVideoGroup;
    /// <summary>
    /// Each Do* setter sets one mode and clears the other two. So DoStream(false) leaves all three
    /// false, and Play then takes the local-file branch.
    /// </summary>
    private bool doStream = true;
    private bool doDownload = false;
    private bool doTrailer = false;

    private bool useCardboard = true;
    private bool useHQ = true;

    //Events
    public EventHandler OnReadyHandler;
    /// <summary>
    /// Fired after this class has handled the player's first-frame, end and error callbacks
    /// respectively.
    /// </summary>
    public EventHandler OnVideoFirstFrameReadyHandler;
    public EventHandler<Evtelio.Event.VideoEndedEventArgs> OnEndHandler;
    public EventHandler<Evtelio.Event.VideoErrorEventArgs> OnVideoErrorHandler;

    /// <summary>
    /// Makes Update start the end-of-video fade-out only once per Play; Play resets it.
    /// </summary>
    bool VideoFadeWasTriggered = false;

    /// <summary>
    /// When false, VideoEnded switches VR mode off after each video.
    /// </summary>
    [SerializeField]
    bool persistentCardboardMode = false;

    #region Event Handling

    public static VideoSetup Instance
    {
        get { return instance; }
    }

    public GvrViewer CardboardRef
    {
        get
        {
            return cardboardRef;
        }
    }

    public lanroLia_WindowsUMPMoviePlayer CurrentMediaPlayer
    {
        get
        {
            return currentMediaPlayer;
        }
    }

    public void setCurrendGroupType(int groupTypeID)
    {

          // The cast does no range check. For example, an id outside the enum only fails later,
          // when CurrentProducts throws IndexOutOfRangeException.
          currentGroupType = (ProductGroupType) groupTypeID;
    }

    public bool PersistentCardboardMode
    {
        get
        {
            return persistentCardboardMode;
        }
        set
        {
            persistentCardboardMode = value;
            RemoteLog.Log("Debug", "Persistent Cardboard mode = " + value);
        }
    }

    public string LocalDataPath
    {
        get
        {
            // Resolves to a "TempData" folder under the persistent data path.
            return Evtelio.Utils.Filesystem.Combine(Evtelio.Utils.Filesystem.PersistentPath, "TempData");
        }
    }

    public List<Services.VO.ProductVO> CurrentProducts
    {
        get
        {
            // The list is rebuilt on every read. Published products come first, then archived ones
            // the user holds. For example, [A archived and owned, B published] becomes [B, A]. A
            // null service list is returned as null.
            List<Services.VO.ProductVO> products = null;

            switch( currentGroupType )
            {
                case ProductGroupType.Coaster:
                    products = serviceProxy.AvailableCoasterProducts;
                    break;
                case ProductGroupType.Event:
                    products = serviceProxy.AvailableEventProducts;
                    break;
                default:
                    throw new IndexOutOfRangeException("CurrentGroupType is invalid, see \"" + currentGroupType + "\"");
            }

            if(products != null)
            {
                products = products.Where(x => x.State == ProductVO.ProductState.Published).Concat(
                    products.Where(x => x.State == ProductVO.ProductState.Archived).Where(x => {
                        // Archived products without a store identifier are always dropped.
                        string storeId = DataVOUtils.GetStoreIdentifierFromStoreId(x.StoreBundleIDs);
                        if(String.IsNullOrEmpty(storeId)) return false;
                        else {
                            // An archived product counts as held if it is in the bonus list, or if
                            // it is a store product with a receipt.
                            return EvtelioGame.Instance.Purchaser.BonusProductList.Any(product => product.StoreBundleId == storeId)
                            || (EvtelioGame.Instance.Purchaser.ProductList.ContainsKey(storeId) && EvtelioGame.Instance.Purchaser.ProductList[storeId].HasReceipt);
                        }
                    })
                ).ToList();
            }
            return products;
        }
    }

    public Services.VO.ProductVO CurrentProduct
    {
        get
        {
            // currentVideoIndex refers to the filtered order above. An index of -1 from
            // IndexOfVideo, or a list that has shrunk since, makes this indexer throw.
            return CurrentProducts[currentVideoIndex];
        }
    }

    public bool IsCurrentVideo(Services.VO.ProductVO video)
    {
        return CurrentProduct.Id == video.Id;
    }


    #endregion
    #region Settings

    public void UseHighQuality(bool hq)
    {
        useHQ = hq;
    }

    public bool IsUsingHighQuality()
    {
        return useHQ;
    }

    public void UseCardboard(bool stereo)
    {
        useCardboard = stereo;
    }

    public bool GetUseCardboard()
    {
        return useCardboard;
    }

    public void DoDownload(bool download)
    {
        doDownload = download;
        doStream = false;
        doTrailer = false;
    }

    public bool GetIsDownload()
    {
        return doDownload;
    }

    public bool GetIsStream()
    {
        return doStream;
    }

    public void DoStream(bool stream)
    {
        doStream = stream;
        doDownload = false;
        doTrailer = false;
    }

    public bool GetIsTrailer()
    {
        return doTrailer;
    }

    public void DoTrailer(bool trailer)
    {
        doTrailer = trailer;
        doDownload = false;
        doStream = false;
    }

    public int CurrentIndex
    {
        get
        {
            return currentVideoIndex;
        }
    }


    #endregion


    private void Awake()
    {
        if (instance != null)
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs for a
            // duplicate.
            Destroy(this);
        }
        else
        {
            instance = this;
        }

        serviceProxy = EvtelioGame.Instance.ServiceProxy;

        // Removes any leftover overview entries under OverviewParent when the scene starts.
        clearGrid();
    }

    private void Start()
    {
        // Overrides any serialized player with the one on this GameObject. The four callbacks
        // below route all player events into this class.
        currentMediaPlayer = GetComponent<lanroLia_WindowsUMPMoviePlayer>();
        if (currentMediaPlayer == null)
            throw new MissingComponentException("No lanroLia_WindowsUMPMoviePlayer found.");

        currentMediaPlayer.OnReady = OnVideoReady;
        currentMediaPlayer.OnVideoFirstFrameReady = OnFirstFrameReady;
        currentMediaPlayer.OnEnd = OnVideoEnded;
        currentMediaPlayer.OnVideoError = OnVideoError;
    }

    public void selectQuality()
    {
        // High quality needs Wi-Fi and more than 2,100,000 pixels. 1920x1080 gives 2,073,600, so
        // it picks low quality even on Wi-Fi; 2560x1440 gives 3,686,400 and picks high.
        int highPixel = 2100000;
        Resolution resolution = Screen.currentResolution;
        int totalPixel = resolution.width * resolution.height;

        if (Evtelio.Utils.NetworkHelper.IsWifiOn() && totalPixel > highPixel)
        {
            UseHighQuality(true);
            RemoteLog.Log("VideoQuality", "Select high quality movie. Device pixel: " + totalPixel + " Resolution: " + resolution);
        }
        else
        {
            RemoteLog.Log("VideoQuality", "Select low quality movie Device pixel: " + totalPixel + " Resolution: " + resolution);
            UseHighQuality(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Durations and positions are in milliseconds. With a 120000 ms video and fadeTime 1.5,
        // the fade starts once the position passes 118500. The positive-value checks keep a
        // not-yet-started player from triggering it.
        if( CurrentMediaPlayer.isPlaying && !VideoFadeWasTriggered && currentMediaPlayer.GetDuration() > 0 && currentMediaPlayer.GetSeekPosition() > 0 && !lanroLia_ScreenFadeImage.Instance.isFading && (currentMediaPlayer.GetDuration() - currentMediaPlayer.GetSeekPosition()) < lanroLia_ScreenFadeImage.Instance.fadeTime*1000)
        {
            RemoteLog.Log("Debug", "Video Fade Was Triggered " + currentMediaPlayer.GetSeekPosition());
            VideoFadeWasTriggered = true;
            lanroLia_ScreenFadeImage.Instance.FadeOut(null);
        }
    }

    public Services.VO.RatingVO UpdateVideoRatingsOwnValue(int id, float value)
    {

    // Only the first product with the id is updated, and null is returned when none matches.
    Services.VO.ProductVO[] matches = serviceProxy.AllAvailableProducts.Where(x => x.Id == id).ToArray();
       Services.VO.RatingVO updatedRating = null;
       if (matches.Length > 0)
       {
           Services.VO.ProductVO video = matches[0];

           // The product's rating is changed in place and the average recomputed. Sum 8 and Count
           // 2 plus a value of 5 give Count 3, Sum 13 and Average about 4.33.
           video.Rating.Own = value;
           video.Rating.Count = video.Rating.Count + 1;
           video.Rating.Sum = video.Rating.Sum + value;
           video.Rating.Average = video.Rating.Sum / video.Rating.Count;

           updatedRating = video.Rating;
       }

        return updatedRating;
    }

    public void SelectVideo(Services.VO.ProductVO video, bool manual = false)
    {
        RemoteLog.Log("Debug", "Selected: " + video.Title);
        // Automatic selections also switch the preview image. On the detail screen a refused
        // asynchronous switch leaves the selection unchanged; manual selections skip the preview.
        if (!manual)
        {
            if (MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.VideoDetail)
            {
                bool canSwitch = PreviewImageSwitcher.Instance.SwitchToVideoAsync(video);
                if (!canSwitch)
                    return;
            }
            else
            {
                PreviewImageSwitcher.Instance.SwitchToVideo(video);
            }
        }

        // The index is looked up in the filtered CurrentProducts and is -1 if the product is not
        // listed there.
        currentVideoIndex = IndexOfVideo(video);
        CurrendVideoGroup = video.Videos;
    }

    //Called when the user presses th back button in VR Mode. This is different as it is possible that the user wants to continue watching the video
    public void CancelVideo()
    {
        // The stop event goes to one of four analytics calls, by trailer or full video and by mono
        // or VR camera, with the position at which playback stopped.
        Services.VO.ProductVO currentVideo = CurrentProduct;
        int currentTimePosition = currentMediaPlayer.GetSeekPosition();

        string videoID = "Id: " + currentVideo.Id.ToString();
        TimeSpan stoppedAt = TimeSpan.FromMilliseconds((double)currentTimePosition );

        Debug.Log("Video " + currentVideo.Title + " canceled AT " + stoppedAt);

        if (doTrailer)
        {
            if(lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
            {
                Evtelio.Services.GoogleAnalytics.Event.StopTrailer(videoID, stoppedAt);
            } else
            {
                Evtelio.Services.GoogleAnalytics.Event.StopTrailerVR(videoID, stoppedAt);
            }
            
        }
        else
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
            {
                Evtelio.Services.GoogleAnalytics.Event.StopVideo(videoID, stoppedAt);
            }
            else
            {
                Evtelio.Services.GoogleAnalytics.Event.StopVideoVR(videoID, stoppedAt);
            }
            
        }
        VideoCanceled();
    }

    public void SelectTicket(Services.VO.TicketVO ticket)
    {
        // Only trailer URLs are set here; the current product index stays as it was, and Play
        // still reads it for analytics.
        CurrendVideoGroup = new Services.VO.ProductVideoGroupVO()
        {
            DownloadHigh = null,
            DownloadLow = null,
            TrailerHigh = ticket.Videos.TrailerHigh,
            TrailerLow = ticket.Videos.TrailerLow
        };
    }

    public bool IsNextDirection(int oldIndex, int newIndex)
    {
        List<Services.VO.ProductVO> products = CurrentProducts;
        // Moves across the ends count as wrapping. With 5 products, 0 to 4 is backwards, 4 to 0 is
        // forwards, 2 to 3 is forwards, and an unchanged index counts as forwards.
        if (oldIndex == 0 && newIndex == products.Count - 1)
            return false;

        if (oldIndex == products.Count - 1 && newIndex == 0)
            return true;

        return oldIndex <= newIndex;
    }

    public void clearGrid()
    {
        // Destroy is deferred to the end of the frame, so childCount does not drop during the loop
        // and every child is reached.
        for (int i = 0; i < OverviewParent.childCount; ++i)
        {
            Destroy(OverviewParent.GetChild(i).gameObject);
        }
    }

    public int IndexOfVideo(Services.VO.ProductVO value)
    {
        List<Services.VO.ProductVO> products = CurrentProducts;
        for (int i = 0; i < products.Count; i++ )
        {
            if (products[i].Id == value.Id) return i;
        }

        return -1;
    }

    /// <summary>
    /// Reset in Play. The first ready callback afterwards starts the buffering wait; later ones
    /// restart a player that is already playing.
    /// </summary>
    bool videoHasAllreadyTakenOff = false;

    public void Play()
    {
        videoHasAllreadyTakenOff = false;

        Services.VO.ProductVO currentVideo = CurrentProduct;

        //Force 2D mode
        if (EvtelioGame.Instance.IsTablet)
        {
            // Tablets always play in 2D, whatever was chosen before.
            UseCardboard(false);   
        }
        
        // The branches run in order: trailer, then stream, then local file. Stream and trailer
        // first pick quality from screen size and Wi-Fi.
        if (doTrailer)
        {
            selectQuality();
            string movieURL = useHQ ? CurrendVideoGroup.TrailerHigh.Url : CurrendVideoGroup.TrailerLow.Url;
            currentMediaPlayer.Load(movieURL);

            RemoteLog.Log("Debug", movieURL);
        }
        else if (doStream)
        {
            selectQuality();

            string movieURL = useHQ ? CurrendVideoGroup.DownloadHigh.Url : CurrendVideoGroup.DownloadLow.Url;
            currentMediaPlayer.Load(movieURL);

            RemoteLog.Log("Debug", movieURL);
        }
        else 
        {
            string currentVideoName;
            // A local file plays in high quality only if the high-quality version is downloaded;
            // otherwise the low-quality file is used, and the quality setting is updated to match.
            if (DownloadTools.Instance.IsHQDownloaded(currentVideo))
            {
                currentVideoName = DownloadTools.Instance.getLocalNameByFileName(CurrendVideoGroup.DownloadHigh.Url);
                UseHighQuality(true);
            }
            else
            {
                currentVideoName = DownloadTools.Instance.getLocalNameByFileName(CurrendVideoGroup.DownloadLow.Url);
                UseHighQuality(false);
            }

            String localPath = System.IO.Path.Combine(DownloadTools.Instance.DataFilePath, currentVideoName);

            //Fix in case of an android retina display device, somehow the / are messed up. This got fixed by removing this part of the string.
            localPath = localPath.Replace("storage/emulated/0/", string.Empty);
            localPath = "file://" + localPath;
            
            RemoteLog.Log("Debug", localPath);
            currentMediaPlayer.Load(localPath);
        }

        RemoteLog.Log("Debug", "Reset Video Fade");
        // Clearing this lets Update fade out near the end of the new video.
        VideoFadeWasTriggered = false;

        // Started by name, so it could only be stopped by name; it yields one frame and ends.
        StartCoroutine("CheckIfVideoIsLoaded");

        Services.VO.ProductVO video = CurrentProduct;
        string videoID = "Id: " + video.Id.ToString();

        if (doTrailer)
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
            {
                Evtelio.Services.GoogleAnalytics.Event.PlayTrailer(videoID);
            }
            else
            {
                Evtelio.Services.GoogleAnalytics.Event.PlayTrailerVR(videoID);
            }
        }
        else
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
            {
                Evtelio.Services.GoogleAnalytics.Event.PlayVideo(videoID);
            }
            else
            {
                Evtelio.Services.GoogleAnalytics.Event.PlayVideoVR(videoID);
            }
        }
    }

    public void StopBuffering()
    {
        // Cancels the buffering start and the first-frame watchdog before stopping and unloading
        // the player.
        StopCoroutine("waitForBuffering");
        CancelInvoke("CheckIfWeGotAFrame");
        currentMediaPlayer.Stop();
        currentMediaPlayer.UnLoad();
    }

    private void OnFirstFrameReady()
    {
        RemoteLog.Log("Debug", "First Frame Ready! Buffered: " + currentMediaPlayer.GetCurrentSeekPercent());
        RemoteLog.Log("Debug", "Switching!");
        // Undoes the mute set in waitForBuffering, so the user never hears audio before a frame is
        // shown.
        currentMediaPlayer.SetVolume(1f);
        MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VideoPlayer, null);
        videoControllManager.setDurationOfTheMovie();
        // Tells the 10-second watchdog that a frame arrived, so it does not raise an error.
        firstWasFrameReady = true;

        if (OnVideoFirstFrameReadyHandler != null)
        {
            OnVideoFirstFrameReadyHandler(this, new EventArgs());
        }
    }

    private void OnVideoReady()
    {
        RemoteLog.Log("Debug", "Video Ready! Buffered: " + currentMediaPlayer.GetCurrentSeekPercent() +" "+ (videoHasAllreadyTakenOff ? "AGAIN" : string.Empty));

        // Only the first ready event after Play starts the buffering wait; a later one while
        // playing pauses and resumes to restart playback.
        if (!videoHasAllreadyTakenOff)
        {
            StartCoroutine("waitForBuffering", 6);
            videoHasAllreadyTakenOff = true;
        }
        else if (CurrentMediaPlayer.isPlaying) //Already started playing
        {
            RemoteLog.Log("Debug", "Resuming Playback by Hand");
            currentMediaPlayer.Pause();
            currentMediaPlayer.Play();
        }

        if( OnReadyHandler != null)
        {
            OnReadyHandler(this, new EventArgs());
        }
    }

    private void OnVideoEnded()
    {
        RemoteLog.Log("Debug", "Video Ended automatically");

        // A natural end always counts toward the app-review counter and reports a played fraction
        // of 1.0.
        MenuSwitcher.Instance.AppReview.RiseVideoCounter();

        VideoEnded(false);

        if(OnEndHandler != null)
        {
            OnEndHandler(this, new Evtelio.Event.VideoEndedEventArgs(false, 1.0f));
        }
    }

    private void OnVideoError()
    {
        // The player's last error text is passed to error listeners.
        string error = CurrentMediaPlayer.ump.LastError;

        Debug.LogError("Video Player encountered an Error: Code " + error);

        VideoEnded(true);

        if (OnVideoErrorHandler != null)
        {
            OnVideoErrorHandler(this, new Evtelio.Event.VideoErrorEventArgs(error));
        }
    }
    
    //This method gets called if the video was stoped by the user and not by reaching its end in normal playback.
    //If the video was canceled by the player than the player already switched to ready state and VidoeEnded gets called
    void VideoCanceled()
    {
        // The played fraction is position over duration, for example 90000 / 120000 = 0.75. It
        // counts toward the review counter only above the app threshold and never for trailers.
        RemoteLog.Log("Debug", "On Back Button Pressed!");

        float playedFraction = (float)currentMediaPlayer.GetSeekPosition() / currentMediaPlayer.GetDuration();

        if(playedFraction > Const.App.DurationForQualifiedVideoEnd && !doTrailer)
        {
            MenuSwitcher.Instance.AppReview.RiseVideoCounter();
        }

        RemoteLog.Log("Debug", "Video was stoppped at: " + playedFraction);
        VideoEnded(false);

        
        if (OnEndHandler != null)
        {
            OnEndHandler(this, new Evtelio.Event.VideoEndedEventArgs(false, playedFraction));
        }
    }

    //Sets cardboard mode off, if the persistant cardboard mode is off and stops video and playback connected services
    void VideoEnded(bool dontSwitchUi)
    {
        // Stops every pending start-up step before unloading, so a late watchdog or buffering step
        // cannot act on an unloaded player.
        RemoteLog.Log("Debug", "Video Ended " + (dontSwitchUi ? "and do NOT switch ui" : "and switch ui"));

        StopCoroutine("waitForBuffering");
        CancelInvoke("CheckIfWeGotAFrame");
        CancelInvoke("CheckIfVideoIsLoaded");
        currentMediaPlayer.Stop();
        currentMediaPlayer.UnLoad();

        if (!PersistentCardboardMode)
        {
            cardboardRef.VRModeEnabled = false;
        }

        // Makes the screen visible again at once, in case the end-of-video fade-out had darkened
        // it.
        lanroLia_ScreenFadeImage.Instance.FadeInInstant();
    }

    bool firstWasFrameReady = false;
    private int currentVideoIndex;

    IEnumerator waitForBuffering(float bufferPercentage)
    {
        // Streams and trailers wait 2 seconds before playing; local files start at once.
        if (doStream || doTrailer)
        {
            yield return new WaitForSeconds(2.0f);
        }
        RemoteLog.Log("Debug", "Starting video now");
        firstWasFrameReady = false;
        // Playback starts muted until OnFirstFrameReady sets volume 1, and the watchdog checks for
        // that frame after 10 seconds.
        currentMediaPlayer.SetVolume(0f);
        Invoke("CheckIfWeGotAFrame", 10f);
        
        currentMediaPlayer.Play();
    }

    private void CheckIfWeGotAFrame()
    {
        if( !firstWasFrameReady )
        {
            currentMediaPlayer.Stop();
            // Start wired the player's OnVideoError to this class, so this ends the video and
            // notifies the error listeners.
            currentMediaPlayer.OnVideoError();
        }

    }

    IEnumerator CheckIfVideoIsLoaded()
    {
        yield return null;
    }
}
