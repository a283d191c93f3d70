/*
 * Controls which menu screen is visible and how the app moves between menus, dialogs and the 360°
 * video sphere. One static instance holds an array of screen objects indexed by the Screen enum, a
 * back-navigation stack and an inTransition flag that blocks new switches. SwitchMenu pushes the
 * current screen and SwitchViewBack pops it; both go through SwitchMenuAction. That method either
 * starts the TransitionTo coroutine for menu screens or swaps straight to the video sphere for
 * VideoPlayer. TransitionTo does setup for each screen pair, runs the fade animations, waits for
 * the fade-in to clear the flag, then hides the old screen and runs the stored done action. Popup,
 * cardboard and QR dialogs dim the current screen while they are open, and Update sends Escape or
 * the Daydream app button to OnBackOrEscape.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Evtelio;
using Evtelio.UI;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Calladex;

/*
 * Main Purpose: Handle switching between different UI elements/menu screens.
 */

/// <summary>
/// Singleton instance to handle all simple UI screen switching in Evtelio.
/// </summary>
public class MenuSwitcher : MonoBehaviour
{
    #region Fields_and_Properties

    #region Singleton
    /// <summary>
    /// The singleton instance.
    /// </summary>
    private static MenuSwitcher instance;

    /// <summary>
    /// Readonly instance property/getter.
    /// </summary>
    public static MenuSwitcher Instance
    {
        // Stays null until the first MenuSwitcher's Awake has run, so callers that run earlier get
        // null.
        get { return instance; }
    }
    #endregion

    /// <summary>
    /// The UI screens the player can switch between within this application.
    /// </summary>
    public enum Screen
    {
        /// <summary>
        /// Each value is also the index into Screens, so the inspector array must follow this
        /// order; for example MainMenue = 3 means Screens[3] must be the main menu object.
        /// </summary>
        FreeToUse = 0,
        VideoSelection = 1,
        VideoDetail = 2,
        MainMenue = 3,
        CategorySelection = 4,
        CoasterSelection = 5,
        Settings = 6,
        Impressum = 7,
        QRCode = 8,
        VoucherDetail = 9,
        VoucherSelection = 10,
        TicketSelection = 11,
        TicketDetail = 12,

        /// <summary>
        /// Has no slot in Screens. It marks the state where the video sphere replaces the UI, and
        /// SwitchMenuAction handles it without TransitionTo.
        /// </summary>
        VideoPlayer = -1,
    }

    /// <summary>
    /// READONLY! Getter returns the current screen enum (for old code usages).
    /// </summary>
    [SerializeField]
    public Screen CurrentScreen { get; private set; }

    /// <summary>
    /// READONLY! Getter returns the current navigation history (last element on top).
    /// </summary>
    public Stack<Screen> NavigationStack { get { return navigationStack; } }
    #endregion

    #region Cached All Inspector Properties
    #region Screens And Cameras

    /// <summary>
    /// Indexed by (int)Screen. initMenu hides every entry, and TransitionTo activates and
    /// deactivates entries as screens change.
    /// </summary>
    [SerializeField] private GameObject[] Screens;                  // contains all Screens, child of Film etc.
    /// <summary>
    /// Turned off while video plays (directly or through OnCardboardFinished) and while the data
    /// reload view is shown.
    /// </summary>
    [SerializeField] private GameObject UIParent;                   // UI canvas holder 
    [SerializeField] private GameObject UiCamera;                   // camera displaying UI layer
    [SerializeField] private GameObject CardboardCamera;
    /// <summary>
    /// Enabled or disabled in spehereActivation according to the active camera device and the build
    /// type.
    /// </summary>
    [SerializeField] private StandaloneInputModule inputModule;     // disable for cardboard

    [SerializeField] private lanroLia_VideoControllManager videoControllManager;
    [SerializeField] private lanroLia_CameraManager cameraManager;       // disable for cardboard
    [SerializeField] private lanroLia_VRClickManager vrClickManager;     // disable for cardboard
    /// <summary>
    /// Gets defaultTexture at Start and again each time playback returns to the menu.
    /// </summary>
    [SerializeField] private Renderer videoDomeRenderer;            // store sphere here
    [SerializeField] private Texture defaultTexture;
    #endregion





    #region VUFORIA
    /// <summary>
    /// Faded out instantly on every switch into or out of the video player, but only if its object
    /// is active in the hierarchy.
    /// </summary>
    [SerializeField] private lanroLia_PanelControlLite VRUIControl;           // fade out for player
    /// <summary>
    /// LanguageWasSet decides in initMenu whether the app opens on MainMenue or on FreeToUse.
    /// </summary>
    [SerializeField] private LanguageSelector langSelector;
    #endregion

    #region Data_Controller
    /// <summary>
    /// Only checked for null in Start; SwitchViewBack writes to DataTransferController.Instance
    /// instead of this field.
    /// </summary>
    [SerializeField] private Evtelio.DataTransferController transCont;
    #endregion

    #region Popup_Dialog
    /* Cached inspector references to manipulate those */
    [SerializeField] private Evtelio.UI.PopupDialog PopupDialog;
    #endregion
    [SerializeField] public AppReviewFunction AppReview;
    #region CardboardQuestionDialog
    /* Cached inspector references to manipulate those */
    [SerializeField] private Evtelio.UI.CardboardQuestion CardboardQuestionDialog;
    #endregion
    #region QRCodeFullScreenDialog
    /* Cached inspector references to manipulate those */
    [SerializeField] private Evtelio.UI.QRCodeFullsize QRCodeFullscreenDialog;
    #endregion
    #region RELOADINGDialog
    /* Cached inspector references to manipulate those */
    [SerializeField] private Evtelio.UI.DataReloadingController DataReloader;
    #endregion
    /// <summary>
    /// spehereActivation calls OpenRotation when a mono screen returns to the menu and LockRotation
    /// when 2D video starts.
    /// </summary>
    [SerializeField] public ScreenRotationToggle screenRotationToggle;
    #endregion

    #region Private_Fields
    /// <summary>
    /// Back history with the most recent screen on top. VideoPlayer is never pushed, so going back
    /// from the player lands on the screen before it.
    /// </summary>
    private Stack<Screen> navigationStack = new Stack<Screen>();

    /// <summary>
    /// Set at the start of TransitionTo and cleared when the fade-in ends, or at once when no
    /// animation runs. While it is true, SwitchMenu, SwitchViewBack and SwitchMenuAction return
    /// without doing anything.
    /// </summary>
    private bool inTransition = false;
    /// <summary>
    /// Holds one pending callback. Each SwitchMenuAction call that passes the guard replaces it,
    /// and TransitionTo runs it once and then clears it.
    /// </summary>
    private Action actionWhenDone = null;
    /// <summary>
    /// Fetched from EventSystem.current in Start. ReactivateVrInputDelayed turns it off and on
    /// again.
    /// </summary>
    private VRInputModule vrInputModule;
    #endregion



    #region Constructor
    private MenuSwitcher()
    {
        // FreeToUse is a placeholder until initMenu chooses the real first screen in Start.
        CurrentScreen = Screen.FreeToUse;
    }
    #endregion

    #region Initialize
    /// <summary>
    /// WakeUp Event - here: set the singleton...
    /// </summary>
    private void Awake()
    {
        // The first instance to wake keeps the static slot. Destroy(this) removes only this
        // component from a later duplicate, and its GameObject stays.
        if (instance != null)
        {
            // If instance already exists and it's not this:
            Destroy(this);
        }
        else
        {
            // Set Instance singleton.
            instance = this;
        }
    }

    /// <summary>
    /// Start Event - here: initialize the UI and prepare it for use.
    /// </summary>
    private void Start()
    {
        // Start throws when a required reference is missing. The dialog hiding, initMenu and the
        // texture reset below then do not run.
        if (transCont == null)
        {
            throw new NullReferenceException("No DataTransferController set. Please drag the Compontent into the prefab.");
        }

        vrInputModule = UnityEngine.EventSystems.EventSystem.current.GetComponent<VRInputModule>();
        if (vrInputModule == null)
            throw new MissingComponentException("No VRInputModule on EventSystem GameObject found!");

        // These three dialogs are optional here and start hidden, so only screens are visible at
        // launch.
        if (PopupDialog != null)
        {
            PopupDialog.gameObject.SetActive(false);
        }

        if (CardboardQuestionDialog != null)
        {
            CardboardQuestionDialog.gameObject.SetActive(false);
        }

        if (DataReloader != null)
        {
            DataReloader.gameObject.SetActive(false);
        }

        // Must run before any SwitchMenu call, because it sets CurrentScreen and makes the first
        // screen visible.
        initMenu();

        videoDomeRenderer.material.mainTexture = defaultTexture;
    }


    /// <summary>
    /// Initializes the menu to the initially visible screen.
    /// Sets the alpha of the Screen buttons to 0.
    /// </summary>
    private void initMenu()
    {
        // set alpha for all screens to 0
        for (int i = 0; i < Screens.Length; i++)
        {
            // Hides every screen and makes each button image fully transparent, so the fade-ins
            // start from alpha 0 rather than flashing at full opacity.
            Screens[i].SetActive(false);
            Button[] btns = Screens[i].GetComponentsInChildren<Button>();
            foreach (Button b in btns)
            {
                Color temp = b.image.color;
                temp.a = 0;
                b.image.color = temp;
            }
        }

        // The main menu appears without an animation here, so its buttons are set back to alpha 1
        // by hand. FreeToUse is only activated, and its buttons keep the alpha 0 set above.
        if (langSelector.LanguageWasSet)
        {
            Screens[(int)Screen.MainMenue].SetActive(true);
            CurrentScreen = Screen.MainMenue;

            Button[] btns = Screens[(int)Screen.MainMenue].GetComponentsInChildren<Button>();
            for (int j = 0; j < btns.Length; j++)
            {
                Color temp = btns[j].image.color;
                temp.a = 1f;
                btns[j].image.color = temp;
            }
        }
        else
        {
            Screens[(int)Screen.FreeToUse].SetActive(true);
            CurrentScreen = Screen.FreeToUse;
        }
    }
    #endregion



    #region Switch_MENU

    /// <summary> Used to switch the screens/menus by the corresponding enum index </summary>
    public void SwitchMenu(int screenID)
    {
        // Takes the raw enum value; for example 5 selects CoasterSelection. The cast does not
        // check the range.
        SwitchMenu((Screen)screenID, null);
    }

    /// <summary> Used to switch the screens/menus by the corresponding enum </summary>
    public void SwitchMenu(Screen screen, Action doneAction = null)
    {
        // Returning during a transition also skips the push, so one ignored click cannot leave an
        // extra history entry. For example MainMenue→VideoSelection pushes MainMenue,
        // VideoSelection→VideoPlayer pushes VideoSelection, and leaving VideoPlayer pushes
        // nothing.
        if (inTransition) return;

        if (CurrentScreen != Screen.VideoPlayer)
            navigationStack.Push(CurrentScreen);

        SwitchMenuAction(screen, doneAction);
    }

    public void SwitchViewBack()
    {
        SwitchViewBack(null);
    }

    public void SwitchViewBack(Action doneAction)
    {
        if (inTransition) return;

        // Fallback when the history is empty. Stack.Pop throws InvalidOperationException in that
        // case, the catch swallows it, and the app goes back to MainMenue.
        Screen targetScreen = Screen.MainMenue;
        try
        {
            targetScreen = navigationStack.Pop();
        }
        catch { }

        // Stores the back target on the data controller before the transition starts.
        DataTransferController.Instance.nextView = targetScreen;
        SwitchMenuAction(targetScreen, doneAction);
    }

    /// <summary>  </summary>
    private void SwitchMenuAction(Screen newScreen, Action doneAction = null)
    {
        // Also guards direct callers. The done action is stored in the field so TransitionTo can
        // run it after its coroutine finishes.
        if (inTransition) return;

        // Save doneAction for later to not break 3rd Party API Interface
        actionWhenDone = doneAction;

        // Menu screens animate through the coroutine. VideoPlayer is switched at once:
        // CurrentScreen is set right away, the UI sound loop stops, the sphere takes over, and an
        // analytics screen hit is logged when analytics exists.
        if (newScreen != Screen.VideoPlayer)
        {
            StartCoroutine(TransitionTo(newScreen));
        }
        else
        {
            CurrentScreen = Screen.VideoPlayer;
            UiSFX.Instance.StopLoop();
            VideoSphereSwitch();

            if (EvtelioGame.Instance != null && EvtelioGame.Instance.Analytics != null)
            {
                EvtelioGame.Instance.Analytics.LogScreen(new AppViewHitBuilder()
                    .SetScreenName("VideoPlayer"));
            }
        }

        // Turns off the device sleep timeout after every switch that passes the guard, whether the
        // target is a menu or the player.
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Transitions between all UI screens and the video screen (Hits only if currentScreen == VideoPlayer)
    /// </summary>
    private IEnumerator TransitionTo(Screen newScreen)
    {
        // Raised before any branch, so new switch requests are dropped until a fade-in, or the
        // direct branch below, clears it.
        inTransition = true;

        // Coming back from playback: the sphere and UI are restored first, then the menu sound
        // loop restarts.
        if (CurrentScreen == Screen.VideoPlayer) {
            VideoSphereSwitch(true);
            UiSFX.Instance.StartLoop();
        }

        // On entering VideoDetail from VideoSelection, the preview's handlers are attached to the
        // shared VideoSetup end and error events. The next branch removes them when going back to
        // VideoSelection.
        if (newScreen == Screen.VideoDetail && CurrentScreen == Screen.VideoSelection)
        {
            VideoContentPreview contentPrev = Screens[(int)newScreen].GetComponentInChildren<VideoContentPreview>();
            if (contentPrev != null)
            {
                VideoSetup.Instance.OnEndHandler += contentPrev.OnVideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler += contentPrev.OnVideoError;
            }

            // Both calls start coroutines that run side by side. Only the fade-in clears
            // inTransition, so the wait below follows the incoming screen.
            AnimateViewIN(newScreen);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.VideoSelection && CurrentScreen == Screen.VideoDetail)
        {
            // The overload without a page index keeps the pager's page when returning from the
            // detail view.
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);

            // Unsubscribe VideoEndEvent for Video **Sales** Previews
            VideoContentPreview contentPrev = Screens[(int)CurrentScreen].GetComponentInChildren<VideoContentPreview>();
            if (contentPrev != null)
            {
                VideoSetup.Instance.OnEndHandler -= contentPrev.OnVideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler -= contentPrev.OnVideoError;
            }

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.VideoSelection && CurrentScreen == Screen.MainMenue)
        {
            // Reloads the pager data before showing page 0, so entering from the main menu always
            // starts on fresh first-page content.
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            // The overload with a leading 0 opens the first page. The overload without an index is
            // used when returning from VideoDetail, above.
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.CategorySelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.VoucherSelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, false); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.VideoSelection && CurrentScreen == Screen.CategorySelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.CategorySelection && CurrentScreen == Screen.VideoSelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.CoasterSelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.TicketSelection && CurrentScreen == Screen.CoasterSelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true); // Bypass init sequence

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.CoasterSelection && CurrentScreen == Screen.TicketSelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true); // Bypass init sequence

            AnimateViewIN(newScreen);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.TicketDetail && CurrentScreen == Screen.TicketSelection)
        {
            // Ticket previews get the same end and error subscriptions as the video previews
            // above, using TicketContentPreview's handler names.
            TicketContentPreview contentPrev = Screens[(int)newScreen].GetComponentInChildren<TicketContentPreview>();
            if (contentPrev != null)
            {
                VideoSetup.Instance.OnEndHandler += contentPrev.VideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler += contentPrev.VideoError;
            }

            AnimateViewIN(newScreen);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.TicketSelection && CurrentScreen == Screen.TicketDetail)
        {
            // Going back from TicketDetail reloads the list but keeps the current page, then
            // removes the handlers added when TicketDetail was entered.
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true); // Bypass init sequence

            // Unsubscribe VideoEnd / VideoError Event for Video **Sales** Previews
            TicketContentPreview contentPrev = Screens[(int)CurrentScreen].GetComponentInChildren<TicketContentPreview>();
            if (contentPrev != null)
            {
                VideoSetup.Instance.OnEndHandler -= contentPrev.VideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler -= contentPrev.VideoError;
            }

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.VoucherSelection && CurrentScreen == Screen.VoucherDetail)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen == Screen.VoucherSelection && CurrentScreen == Screen.TicketDetail)
        {
            // TicketDetail can also lead to VoucherSelection. This path removes the same ticket
            // preview handlers before leaving.
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true); // Bypass init sequence

            // Unsubscribe VideoEnd / VideoError Event for Video **Sales** Previews
            TicketContentPreview contentPrev = Screens[(int)CurrentScreen].GetComponentInChildren<TicketContentPreview>();
            if (contentPrev != null)
            {
                VideoSetup.Instance.OnEndHandler -= contentPrev.VideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler -= contentPrev.VideoError;
            }

            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen);
        }
        else if (newScreen != Screen.VideoPlayer && CurrentScreen != Screen.VideoPlayer)
        {
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);

            Debug.Log("Unhandled transition found: new=" + Enum.GetName(typeof(Screen), newScreen) + "  cur=" + Enum.GetName(typeof(Screen), CurrentScreen));
        }
        else
        {
            // Only reached when CurrentScreen is VideoPlayer, because SwitchMenuAction never
            // passes VideoPlayer as the target. The screen is shown at once without animation, and
            // the flag is cleared so the wait below passes immediately.
            Screens[(int)newScreen].SetActive(true);
            inTransition = false;
        }

        // Wait until transition is done
        yield return new WaitUntil(() => inTransition == false);

        // Deactivate the previous screen
        if (CurrentScreen != Screen.VideoPlayer) {
            // The old screen is hidden only after the fade-in finishes, so both are visible during
            // the crossfade. This is skipped when leaving VideoPlayer, which has no slot, and when
            // the target equals the current screen, which would otherwise hide the screen just
            // shown.
            if (newScreen != CurrentScreen)
                Screens[(int)CurrentScreen].SetActive(false);
        }

        // Updated only now, so during the animation CurrentScreen still names the outgoing screen,
        // and the dialog fades that run meanwhile act on that screen.
        CurrentScreen = newScreen;

        // call actionWhenDone if necessary
        if (actionWhenDone != null)
        {
            // Runs the action stored by SwitchMenuAction and clears it, so it fires at most once.
            actionWhenDone();
            actionWhenDone = null;
        }
    }



    /// <summary> Switches between video playback sphere from/to 3D Side-By-Side for VR or flat picture for best experience. </summary>
    private void VideoSphereSwitch(bool switchBack = false)
    {
        // switchBack false means entering playback and true means returning to the menu. Cameras
        // and input are set up before the UI is shown or hidden.
        spehereActivation(switchBack);

        Debug.Log(VideoSetup.Instance.GetUseCardboard() + " : " + VideoSetup.Instance.PersistentCardboardMode);

        if (
            !VideoSetup.Instance.GetUseCardboard()
            || VideoSetup.Instance.PersistentCardboardMode
            || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream
            || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.None
        )
        {
            // The UI is shown or hidden directly unless the app is in non-persistent cardboard use
            // on a device other than Daydream or None. In that case visibility follows the camera
            // manager's cardboard change event through OnCardboardFinished.
            UIParent.SetActive(switchBack);
        }
        else
        {
            // Workaround for persisted smartphone cardboard mode
            cameraManager.OnCardboardChange += OnCardboardFinished;
        }
    }

    /// <summary> Sets slowed rendering (Cardboard) back to normal. </summary>
    private void OnCardboardFinished(object o, lanroLia_CameraManager.CardboardChangeEventArgs args)
    {
        // When this early return is taken, the handler stays subscribed. Otherwise the UI hides
        // while cardboard is active and reappears on deactivation, and the handler unsubscribes on
        // that first deactivation.
        if (!VideoSetup.Instance.GetUseCardboard() || VideoSetup.Instance.PersistentCardboardMode)
            return;

        UIParent.SetActive(!args.Activated);

        if (!args.Activated)
        {
            cameraManager.OnCardboardChange -= OnCardboardFinished;
        }
    }

    /// <summary> Activates skydome for vr playback and deactivates UI Cams or vice-versa.</summary>
    private void spehereActivation(bool switchBack)
    {
        // VUFORIA FADE-OUT
        if (VRUIControl != null && VRUIControl.gameObject.activeInHierarchy)
            VRUIControl.fadeOutInstant();

        // Tells the current movie player which way the switch goes, using the same flag.
        videoControllManager.currentMoviePlayer.menuSwitch(switchBack);

        if (switchBack) // now back to menu
        {
            videoControllManager.closeAllVideoControls();

            // After non-persistent Cardboard playback, standalone input is turned back on and the
            // mono screen camera is restored for the menu.
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard && !VideoSetup.Instance.PersistentCardboardMode)
            {
                inputModule.enabled = true;
                cameraManager.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera, false, false);
            }
            else
            {
                // "false ||" leaves only the right-hand side: standalone input is on only in debug
                // builds on devices other than Oculus. In a release build it is always off here.
                inputModule.enabled = false || (Debug.isDebugBuild && (!lanroLia_CameraManager.CurrentDeviceUSED.Equals(lanroLia_CameraManager.SupportedCameraTypes.Oculus)));

                if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
                {
                    screenRotationToggle.OpenRotation();
                }
            }

            videoDomeRenderer.material.mainTexture = defaultTexture;
        }
        else // now in video player
        {
            // A mono device with cardboard use switches to the Cardboard camera first. The next
            // check accepts both Cardboard and MonoScreenCamera with cardboard use, so the choice
            // of 3D controls does not depend on when the device value changes.
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera && VideoSetup.Instance.GetUseCardboard())
                cameraManager.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.Cardboard);

            // 3D VR video controls are used for None, Daydream, or any cardboard use. All other
            // cases get 2D controls with standalone input on and screen rotation locked.
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.None
                || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream
                || ((lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard
                    || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
                    && VideoSetup.Instance.GetUseCardboard()))
            {
                vrClickManager.fadeOutCrosshairInstant();

                inputModule.enabled = false || (Debug.isDebugBuild && (!lanroLia_CameraManager.CurrentDeviceUSED.Equals(lanroLia_CameraManager.SupportedCameraTypes.Oculus)));
                videoControllManager.useVRVideoControl(true);
                Debug.Log("3D UI enabled");
            }
            else
            {
                vrClickManager.fadeOutCrosshairInstant();

                inputModule.enabled = true;
                videoControllManager.useVRVideoControl(false);
                Debug.Log("2D UI enabled");

                screenRotationToggle.LockRotation();
            }

            // Called by name, so the string must match the method below. Unused assets are
            // released 4 seconds after playback begins.
            Invoke("UnloadUnusedAssets", 4f);
        }
    }

    private void UnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }
    #endregion

    public void SoftRestart()
    {
        // Reloads the scene at build index 0, which creates this object again, including its Awake
        // and Start.
        SceneManager.LoadScene(0);
    }

    #region VRInput
    /// <summary>
    /// Update Event - here we check for back input presses (on button press or (Android) back button).
    /// </summary>
    void Update()
    {
        // && binds tighter than ||: Escape counts on any device except None, and the app button
        // counts only when released on Daydream.
        if ((Input.GetKeyDown(KeyCode.Escape) && !lanroLia_CameraManager.CurrentDeviceUSED.Equals(lanroLia_CameraManager.SupportedCameraTypes.None)) || GvrController.AppButtonUp && lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream)
        {
            OnBackOrEscape();
        }
    }
    #endregion


    #region NewDataReceived
    /// <summary>
    /// Only does anything when the caller starts it with StartCoroutine. It waits 0.3 s and then
    /// shows the dialog.
    /// </summary>
    public IEnumerator ShowNewDataReceivedDialogDelayed()
    {
        yield return new WaitForSeconds(0.3f);
        ShowNewDataReceivedDialog();
    }

    private void ShowNewDataReceivedDialog()
    {
        RemoteLog.Log("Information", "New Data received - show according dialog!");

        // The flag is marked as handled before the dialog opens, whether the user then chooses yes
        // or no.
        EvtelioGame.NewDataReceivedFlagHandled();

        // Yes reloads from the backend and shows the reloading view in place of the menu. No only
        // closes the dialog.
        ShowYesNoPopupDialog(LocalizationSupport.GetString("updateContentPushHead"), LocalizationSupport.GetString("updateContentPushDesc"), () =>
        {
            // YES
            EvtelioGame.Instance.ServiceProxy.ReloadAllDataBlocksFromBackend();

            // Both sides listen to the ReloadingFinished Event. If there was cached data it has already been "reloaded" (before we execute this code)
            // so we might not see the reloading screen because it got shown/closed too fast

            EventHandler onReloaded = null;
            // The variable is declared as null first, so the lambda can refer to itself and
            // unsubscribe, which makes the swap back run for this reload only.
            onReloaded = (object sender, EventArgs args) =>
            {
                // The menu UI and the reloading view are swapped back only when DataReloader
                // raises ReloadingFinished, once for this reload.
                DataReloader.ReloadingFinished -= onReloaded;
                UIParent.SetActive(true);
                DataReloader.gameObject.SetActive(false);
            };
            // Subscribed before the view is activated and preloading starts, so a reload that
            // finishes at once still restores the menu.
            DataReloader.ReloadingFinished += onReloaded;

            // Show Reloading Dialog
            UIParent.SetActive(false);
            DataReloader.gameObject.SetActive(true);

            // Start Data Gathering process
            DataReloader.StartPreloading();
        },
        () =>
        {
            // NO
        });
    }
    #endregion



    #region BackNavigation
    /// <summary>
    /// Back navigation to parent screen, or shows escape dialog when active.
    /// </summary>
    public void OnBackOrEscape()
    {
        RemoteLog.Log("Information", "Backbutton|Escape key pressed!");

        // Priority order: playback is cancelled first, then any open popup, cardboard dialog or QR
        // dialog, and only then the current screen's own back handling.
        if (CurrentScreen == Screen.VideoPlayer)
        {
            VideoSetup.Instance.CancelVideo();
        }
        else if (PopupDialog.IsOpen)
        {
            PopupDialog.OnVRBackButtonInteractionDetected();
        }
        else if (CardboardQuestionDialog.IsOpen)
        {
            CardboardQuestionDialog.OnVRBackButtonInteractionDetected();
        }
        else if (QRCodeFullscreenDialog.IsOpen)
        {
            QRCodeFullscreenDialog.OnVRBackButtonInteractionDetected();
        }
        else
        {
            // Each screen object must carry a ViewController component, otherwise the back press
            // has nothing to call.
            GameObject currentScreen = Screens[(int)CurrentScreen];
            currentScreen.GetComponent<ViewController>().OnVRBackButtonInteractionDetected();
        }
    }
    #endregion
    #region CardboardDialog
    public void ShowCardboardDialog(Action<bool> responseAction)
    {
        if (CardboardQuestionDialog != null)
        {
            // When the dialog starts hiding, the current screen fades back to full alpha over 0.5
            // s if animated, or 0.01 s if not.
            CardboardQuestionDialog.HideStartedCallback = (bool animated) =>
            {
                AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
            };
            StartCoroutine(OnPresentCardboardDialog(CardboardQuestionDialog, responseAction));
        }
    }

    private IEnumerator OnPresentCardboardDialog(CardboardQuestion dialog, Action<bool> responseAction)
    {
        // The dialog is activated, then shown one end of frame later so its layout has been
        // computed. The screen behind it is then dimmed.
        dialog.gameObject.SetActive(true);
        // Wait for End of Frame to make sure the gui is layed out already and the sizes are ok...
        yield return new WaitForEndOfFrame();

        dialog.Show(true, (bool result) =>
        {
            if (result)
            {
                // Yes toggles the camera mode: from MonoScreenCamera to Cardboard, and from any
                // other device (Daydream included) to MonoScreenCamera. No does not call
                // responseAction.
                bool wasInMonoMode = lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera;
                lanroLia_CameraManager.SupportedCameraTypes desiredMode = wasInMonoMode ? lanroLia_CameraManager.SupportedCameraTypes.Cardboard : lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera;

                lanroLia_CameraManager.Instance.activateCamera(desiredMode, true);
                // VR input pauses for 2 seconds after the camera change and comes back only if the
                // device is then Cardboard.
                ReactivateVrInputDelayed(2f);

                // The persistent flag is true only when the user chose Cardboard, and false after
                // a switch to mono.
                VideoSetup.Instance.PersistentCardboardMode = desiredMode == lanroLia_CameraManager.SupportedCameraTypes.Cardboard;

                RemoteLog.Log("Information", "Changing CameraMode to " + desiredMode + " with persistentMode=" + VideoSetup.Instance.PersistentCardboardMode);

                if (responseAction != null)
                {
                    responseAction(result);
                }
            }
        });
        // Dims the screen behind to alpha 0.25 over 0.5 s while the dialog shows.
        AnimateViewFADEOUTONDIALOG(0.5f);
    }
    #endregion
    #region QR_View
    public void ShowQRCodeFullscreenDialog(Texture2D content, Vector3 pos)
    {
        if (QRCodeFullscreenDialog != null)
        {
            // The texture is assigned before the dialog is activated and shown by the coroutine.
            QRCodeFullscreenDialog.Content = content;
            QRCodeFullscreenDialog.HideStartedCallback = (bool animated) =>
            {
                AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
            };
            StartCoroutine(OnPresentQRCodeDialog(QRCodeFullscreenDialog));
        }
    }

    private IEnumerator OnPresentQRCodeDialog(QRCodeFullsize dialog)
    {
        dialog.gameObject.SetActive(true);
        // Wait for End of Frame to make sure the gui is layed out already and the sizes are ok...
        yield return new WaitForEndOfFrame();

        dialog.Show(true, () =>
        {
            // do nothing...
        });
        AnimateViewFADEOUTONDIALOG(0.5f);
    }
    #endregion
    #region POPUP_Dialog
    #region BUTTON_INTERACTION_CALLBACKS
    public void ShowOKPopupDialog(string headline, string description, Action callback)
    {
        // OK and Close differ only in the localized button label. A null callback is allowed.
        ShowPopupDialog1B(headline, description, LocalizationSupport.GetString("ok_Btn"), () =>
        {
            // Show the dialog and apply callback function...
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void ShowClosePopupDialog(string headline, string description, Action callback)
    {
        ShowPopupDialog1B(headline, description, LocalizationSupport.GetString("close_Btn"), () =>
        {
            // Show the dialog and apply callback function...
            if (callback != null)
            {
                callback();
            }
        });
    }
    public void ShowYesNoPopupDialog(string headline, string description, Action confirmAction, Action declineAction)
    {
        // Yes maps to button index 0 and No to every other index, through ShowPopupDialog2B.
        ShowPopupDialog2B(headline, description, LocalizationSupport.GetString("yes_Btn"), LocalizationSupport.GetString("no_Btn"), confirmAction, declineAction);
    }
    #endregion

    #region SUBMIT_CANCEL_INTERFACE
    public void ShowPopupDialog1B(string headline, string description, string buttonText, Action callback, bool autoClose = false)
    {
        // Only one popup can be open at a time. Callers must check IsOpen first or handle the
        // exception.
        if (PopupDialog.IsOpen)
        {
            throw new InvalidOperationException("Popup already opened!");
        }
        PopupDialog.SetText(headline, description);
        PopupDialog.AutoClose = autoClose;
        PopupDialog.SetButtons(buttonText);

        // set Hide and Present Callbacks
        PopupDialog.HideStartedCallback = (bool animated) =>
        {
            AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
        };
        // With a single button the index is ignored and the callback runs on any press.
        PopupDialog.SetCallback((index) =>
        {
            if (callback != null)
            {
                callback();
            }
        });

        StartCoroutine(OnPresentPopupDialog(PopupDialog));
    }

    private IEnumerator OnPresentPopupDialog(PopupDialog dialog)
    {
        dialog.gameObject.SetActive(true);
        // Wait for End of Frame to make sure the gui is layed out already and the sizes are ok...
        yield return new WaitForEndOfFrame();

        dialog.Show(true);
        AnimateViewFADEOUTONDIALOG(0.5f);
    }
    #endregion SUBMIT_CANCEL_INTERFACE

    #region YES_NO_INTERFACE
    public void ShowPopupDialog2B(string headline, string description, string buttonText1, string buttonText2, Action buttonAction1, Action buttonAction2, bool autoClose = false)
    {
        if (PopupDialog.IsOpen)
        {
            throw new InvalidOperationException("Popup already opened!");
        }
        PopupDialog.SetText(headline, description);
        PopupDialog.AutoClose = autoClose;
        PopupDialog.SetButtons(buttonText1, buttonText2);

        // set Hide and Present Callbacks
        PopupDialog.HideStartedCallback = (bool animated) =>
        {
            AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
        };
        PopupDialog.SetCallback((index) =>
        {
            // Index 0 runs the first action. Any other index, not only 1, runs the second.
            switch (index){
                case 0: if (buttonAction1 != null) buttonAction1(); break;
                default: if (buttonAction2 != null) buttonAction2(); break; 
            }
        });

        StartCoroutine(OnPresentPopupDialog(PopupDialog));
    }
    #endregion YESNO_INTERFACE
    #endregion

    /// <summary>
    /// Input is disabled at once and re-enabled after the delay only if the device is then
    /// Cardboard; otherwise it stays off. Returns immediately if Start never found the module.
    /// </summary>
    public void ReactivateVrInputDelayed(float delay)
    {
        if (vrInputModule == null)
            return;

        vrInputModule.enabled = false;

        StartCoroutine(Evtelio.Utils.Timer.Start(delay, () =>
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard)
                vrInputModule.enabled = true;
        }));
    }

    #region Transition_Animations
    #region VIEWS
    /// <summary>
    /// Fades the screen's UiGroupAnimator from alpha 0 to 1 over 0.25 s in place. The scale goes
    /// from startScaleFactor to 1, and with the default of 1 it does not change. Without an
    /// animator the screen is shown and the transition ends at once.
    /// </summary>
    private void AnimateViewIN(Screen screen, bool reassign = false, float startScaleFactor = 1f)
    {
        Debug.Log("Screen IN navigation " + Enum.GetName(typeof(Screen), screen));

        UiGroupAnimator root = Screens[(int)screen].GetComponentInChildren<UiGroupAnimator>();
        if (root != null)
        {
            UiGroupAnimator.AnimationInfomation ainfo = new UiGroupAnimator.AnimationInfomation();

            ainfo.UseLocalPosition = false;
            ainfo.StartPosition = root.transform.position;
            ainfo.GoalPosition = root.transform.position;
            ainfo.StartScale = new Vector3(startScaleFactor, startScaleFactor, startScaleFactor);
            ainfo.GoalScale = Vector3.one;

            ainfo.StartAlpha = 0;
            ainfo.GoalAlpha = 1;

            ainfo.Seconds = 0.25f; // VideoPager.SLIDE_IN_DURATION...
            ainfo.Delay = 0f;

            // Temporary reassign of fragmented subsets of animator holders. ATTENTION: DOESNT WORK FOR VIDEO PLAYER BACK!
            StartCoroutine(HandleScreenSwitchCoroutine(Screens[(int)screen], root, ainfo, reassign, true));
        }
        else
        {
            Screens[(int)screen].SetActive(true);
            inTransition = false;
        }
    }

    /// <summary>
    /// Fades from alpha 1 to 0 and never touches inTransition. With an animator the screen stays
    /// active, and TransitionTo deactivates it after the wait.
    /// </summary>
    private void AnimateViewOUT(Screen screen, bool reassign = false, float endScaleFactor = 1f)
    {
        Debug.Log("Screen OUT navigation " + Enum.GetName(typeof(Screen), screen));

        UiGroupAnimator root = Screens[(int)screen].GetComponentInChildren<UiGroupAnimator>();
        if (root != null)
        {
            UiGroupAnimator.AnimationInfomation ainfo = new UiGroupAnimator.AnimationInfomation();

            ainfo.UseLocalPosition = false;
            ainfo.StartPosition = root.transform.position;
            ainfo.GoalPosition = root.transform.position;
            ainfo.StartScale = Vector3.one;
            ainfo.GoalScale = new Vector3(endScaleFactor, endScaleFactor, endScaleFactor);

            ainfo.StartAlpha = 1;
            ainfo.GoalAlpha = 0;

            ainfo.Seconds = 0.25f;
            ainfo.Delay = 0f;

            // Temporary reassign of fragmented subsets of animator holders. ATTENTION: DOESNT WORK FOR VIDEO PLAYER BACK!
            StartCoroutine(HandleScreenSwitchCoroutine(Screens[(int)screen], root, ainfo, reassign, false));
        }
        else
        {
            Screens[(int)screen].SetActive(false);
        }
    }

    /// <summary>
    /// Dims the current screen from alpha 1 to 0.25. The fade-back method below reverses this from
    /// 0.25 to 1, and both do nothing if the screen has no animator.
    /// </summary>
    private void AnimateViewFADEOUTONDIALOG(float duration = 0.5f)
    {
        UiGroupAnimator animator = Screens[(int)CurrentScreen].GetComponentInChildren<UiGroupAnimator>();
        if (animator != null)
        {
            UiGroupAnimator.AnimationInfomation ainfo = new UiGroupAnimator.AnimationInfomation();

            ainfo.UseLocalPosition = false;
            ainfo.StartPosition = animator.transform.position;
            ainfo.GoalPosition = animator.transform.position;
            ainfo.StartScale = Vector3.one;
            ainfo.GoalScale = Vector3.one;

            ainfo.StartAlpha = 1f;
            ainfo.GoalAlpha = 0.25f;

            ainfo.Seconds = duration; // VideoPager.SLIDE_IN_DURATION...
            ainfo.Delay = 0f;

            StartCoroutine(animator.AnimateAsync(ainfo));
        }
    }

    private void AnimateViewFADEBACKINONDIALOG(float duration = 0.5f)
    {
        UiGroupAnimator animator = Screens[(int)CurrentScreen].GetComponentInChildren<UiGroupAnimator>();
        if (animator != null)
        {
            UiGroupAnimator.AnimationInfomation ainfo = new UiGroupAnimator.AnimationInfomation();

            ainfo.UseLocalPosition = false;
            ainfo.StartPosition = animator.transform.position;
            ainfo.GoalPosition = animator.transform.position;
            ainfo.StartScale = Vector3.one;
            ainfo.GoalScale = Vector3.one;

            ainfo.StartAlpha = 0.25f;
            ainfo.GoalAlpha = 1f;

            ainfo.Seconds = duration; // VideoPager.SLIDE_IN_DURATION...
            ainfo.Delay = 0f;

            StartCoroutine(animator.AnimateAsync(ainfo));
        }
    }
    #endregion

    /// <summary>
    /// Start values are applied with AnimateManual before SetActive, so the first rendered frame
    /// already shows the start alpha; for example a fade-in begins at 0. After one end of frame the
    /// animation runs, and only the fade-in clears inTransition.
    /// </summary>
    private IEnumerator HandleScreenSwitchCoroutine(GameObject screen, UiGroupAnimator animator, UiGroupAnimator.AnimationInfomation animInfo, bool reassignChildren, bool raiseTransitionFlag)
    {
        if (reassignChildren)
        {
            animator.ReAssignChildren();
        }

        // set start values for all fading UI item-groups
        animator.AnimateManual(animInfo);

        screen.SetActive(true);

        yield return new WaitForEndOfFrame();

        yield return animator.AnimateAsync(animInfo);

        if (raiseTransitionFlag)
        {
            inTransition = false;
        }
    }
    #endregion
}
