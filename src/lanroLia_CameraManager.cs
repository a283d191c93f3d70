/*
 * Switches the app between Oculus, Cardboard, Daydream and a plain screen camera through one
 * scene-wide instance. activateCamera activates only the chosen rig GameObject, enables the
 * EventSystem input modules that rig needs, locks or frees screen rotation, and reparents ccCenter
 * under the rig's center transform. For Cardboard and the screen camera it loads the VR device
 * first and changes VRSettings.enabled one frame later in a coroutine, which then raises
 * OnCardboardChange. The static CurrentDeviceUSED reads and writes the instance, so it needs Awake
 * to have run. Start applies the serialized device with a forced switch that also sets the menu
 * canvas mode.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.VR;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class lanroLia_CameraManager : MonoBehaviour {

    private static lanroLia_CameraManager instance = null;

    /// <summary>
    /// Its serialized value picks the start rig, and activateCamera compares each new request
    /// against it.
    /// </summary>
    [SerializeField]
    private SupportedCameraTypes currentDeviceUSED = SupportedCameraTypes.Cardboard;
    [SerializeField]
    public GameObject ovrCamera;
    [SerializeField]
    public Transform ovrCenterParent;
    [SerializeField]
    public GameObject cardboard;
    [SerializeField]
    public Transform cardboardCenterParent;
    [SerializeField]
    public GameObject daydreamCamera;
    [SerializeField]
    public Transform daydreamControllerParent;
    [SerializeField]
    public GameObject monoCamera;
    [SerializeField]
    public Transform ccCenter;
    [SerializeField]
    public ScreenRotationToggle screenRotationToggle;

    [System.NonSerialized]
    private Canvas menuCanvas;
    /// <summary>
    /// Must be set and on the "MenuUI" layer, or Awake throws; switchToVRMenu changes the render
    /// mode of its Canvas.
    /// </summary>
    [SerializeField]
    private GameObject menueSetup;
    [System.NonSerialized]
    private StandaloneInputModule inputModule;

    /// <summary>
    /// Raised with Activated true one frame after Cardboard is enabled, at once for Oculus, and by
    /// ReStartCardboardFrame. Raised with false after the screen camera disables VR. Daydream
    /// raises nothing.
    /// </summary>
    public System.EventHandler<CardboardChangeEventArgs> OnCardboardChange;

    public static lanroLia_CameraManager Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Goes through the static instance, so any read or write before an Awake has set it throws a
    /// NullReferenceException.
    /// </summary>
    public static SupportedCameraTypes CurrentDeviceUSED
    {
        set
        {
            lanroLia_CameraManager.instance.currentDeviceUSED = value;
        }
        get
        {
            return lanroLia_CameraManager.instance.currentDeviceUSED;
        }
    }

    public enum SupportedCameraTypes
    {
        Oculus,
        Cardboard,
        MonoScreenCamera,
        Daydream,
        None
    }

    public class CardboardChangeEventArgs : EventArgs
    {
        public bool Activated;
    }

    void Awake()
    {
        // A second instance destroys only this component and leaves the first one as the instance.
        if (instance != null)
        {
            Destroy(this);
            return;
        }
        instance = this;

        //Load 2D Menu and attache EvantsystemCanvasCamera
        if (menueSetup == null || menueSetup.layer != LayerMask.NameToLayer("MenuUI"))
        {
            throw new MissingComponentException("No Canvase2DMenu on MenuUI layer found!");
        }
        menuCanvas = menueSetup.GetComponent<Canvas>();
    }

    // Use this for initialization
    void Start()
    {
        // Applies the serialized device; force bypasses the same-device check, and alsoSwitchMenu
        // sets the menu canvas mode as well.
        activateCamera(CurrentDeviceUSED, true, true);
        // Keeps the display from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Debug.Log("Avoiding turn of screen");
        
    }

    // Update is called once per frame
    public void Update()
    {

        //For Oculus
        if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.Keypad0))
        {
            // C or keypad 0 recenters head tracking, but only in Oculus mode.
            if (CurrentDeviceUSED == SupportedCameraTypes.Oculus)
            {
                InputTracking.Recenter();
            }
        }
    }

    /// <summary>
    /// All three input modules must sit on the current EventSystem, or this throws before anything
    /// changes. If the device is the same and force and alsoSwitchMenu are both false, it returns
    /// at once. If the device is the same and alsoSwitchMenu is true, it logs and still runs the
    /// full switch below. None matches no case, so it leaves all four rigs inactive and the input
    /// modules as they were.
    /// </summary>
    public void activateCamera(SupportedCameraTypes cameraDevice, bool alsoSwitchMenu = false, bool force = false)
    {
        //Load the input modules
        StandaloneInputModule sim = EventSystem.current.GetComponent<StandaloneInputModule>();
        if (sim == null)
        {
            throw new MissingComponentException("No StandaloneInputModule on EventSystem GameObject found!");
        }

        VRInputModule vrim = EventSystem.current.GetComponent<VRInputModule>();
        if (vrim == null)
        {
            throw new MissingComponentException("No VRInputModule on EventSystem GameObject found!");
        }

        GvrPointerInputModule gvrim = EventSystem.current.GetComponent<GvrPointerInputModule>();
        if (gvrim == null)
        {
            throw new MissingComponentException("No GvrPointerInputModule on EventSystem GameObject found!");
        }

        //Check if switching is needed
        if (force == false && cameraDevice == this.currentDeviceUSED)
        {
            Debug.Log("Device seems the same");
            if (alsoSwitchMenu == false)
            {
                return;
            }
        }
        else
        {
            Debug.Log("Switching Camera to: " + cameraDevice);
        }

        //Set different CamerType
        CurrentDeviceUSED = cameraDevice;

        //Deactivate all Elements which could be activated
        ovrCamera.SetActive(false);
        cardboard.SetActive(false);
        daydreamCamera.SetActive(false);
        monoCamera.SetActive(false);

        // All four rigs were just turned off, so after the matching case exactly one is active;
        // with None, none is.
        switch (cameraDevice)
        {
            case SupportedCameraTypes.Cardboard:

                // Cardboard uses only the VR input module; the pointer module stays off.
                sim.enabled = false;
                vrim.enabled = true;
                gvrim.enabled = false;

                screenRotationToggle.LockRotation();

                cardboard.SetActive(true);
                assignCCCenterToTransform(cardboardCenterParent);
                // VR itself is not enabled here; enableVR does that on the next frame, after this
                // device load.
                VRSettings.LoadDeviceByName("cardboard");

                if (GvrViewer.Instance != null)
                {
                    GvrViewer.Instance.VRModeEnabled = true;
                }

                StartCoroutine(enableVR());
                break;


            case SupportedCameraTypes.Daydream:

                sim.enabled = false;
                vrim.enabled = true;
                // Daydream is the only mode that enables GvrPointerInputModule, alongside the VR
                // module.
                gvrim.enabled = true;

                screenRotationToggle.LockRotation();

                assignCCCenterToTransform(daydreamControllerParent);
                daydreamCamera.SetActive(true);
                GvrViewer.Instance.VRModeEnabled = true;
                break;

            case SupportedCameraTypes.Oculus:

                //Activate Base input
                sim.enabled = false;
                vrim.enabled = true;
                gvrim.enabled = false;


                ovrCamera.SetActive(true);
                // Render scale is 1.2 unless the device model contains "N910", in which case it is
                // 1.0 with anti-aliasing off.
                if (!SystemInfo.deviceModel.Contains("N910"))
                    VRSettings.renderScale = 1.2f;
                else
                {
                    Debug.Log("Note 4 detected, using render scale 1");
                    VRSettings.renderScale = 1.0f;
                    QualitySettings.antiAliasing = 0;
                }

                assignCCCenterToTransform(ovrCenterParent);
                
                // Unlike Cardboard, the Oculus case raises the event immediately, not a frame
                // later.
                if (OnCardboardChange != null)
                {
                    OnCardboardChange(this, new CardboardChangeEventArgs { Activated = true });
                }
                break;

            case SupportedCameraTypes.MonoScreenCamera:

                //Activate Evantsystem

                sim.enabled = true;
                vrim.enabled = false;
                gvrim.enabled = false;

                screenRotationToggle.OpenRotation();

                monoCamera.SetActive(true);
                // ccCenter follows the screen camera itself, since this mode has no separate
                // center parent.
                assignCCCenterToTransform(monoCamera.transform);

                // Loads no VR device; disableVR turns VR off one frame later and notifies
                // listeners with Activated false.
                VRSettings.LoadDeviceByName("None");
                StartCoroutine(disableVR());
                break;
        }

        if (alsoSwitchMenu)
        {
            // The menu goes to world space for every device except the screen camera, including
            // None.
            switchToVRMenu(cameraDevice != SupportedCameraTypes.MonoScreenCamera);
        }
    }

    [System.Diagnostics.Conditional("UNITY_IOS")]
    public void OnApplicationPause(bool pause)
    {
        if (!pause)  // resumed
        {
            if (CurrentDeviceUSED == SupportedCameraTypes.Cardboard)
            {
            }
        }
    }

    /// <summary>
    /// Calls to this method compile only when UNITY_IOS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_IOS")]
    //Plz use with Cardboard Classic
    void ReInitCardboard()
    {
        // Turns VR mode and VRSettings off and forces landscape; ReStartCardboardFrame turns both
        // back on after the frame ends.
        if (GvrViewer.Instance != null && GvrViewer.Instance.VRModeEnabled == true)
        {
            Calladex.RemoteLog.Log("Information", "App comes active with enabled cardboard.");
            if (GvrViewer.Instance != null)
            {
                GvrViewer.Instance.VRModeEnabled = false;
            }
            VRSettings.enabled = false;
            
            Screen.orientation = ScreenOrientation.Landscape;
            StartCoroutine(ReStartCardboardFrame());        
        }
    }

    IEnumerator ReStartCardboardFrame()
    {
        // Re-enabling waits for the end of the current frame, after the off state and orientation
        // change made by ReInitCardboard.
        yield return new WaitForEndOfFrame();

        if (GvrViewer.Instance != null)
        {
            GvrViewer.Instance.VRModeEnabled = true;
            VRSettings.enabled = true;
            if (OnCardboardChange != null)
            {
                OnCardboardChange(this, new CardboardChangeEventArgs { Activated = true });
            }

        }
    }

    IEnumerator enableVR()
    {
        //Wait for the next frame
        yield return 0;

        // Set one frame after LoadDeviceByName, so the loaded device is in place first.
        VRSettings.enabled = true;

        Debug.Log("CARDBOARD: ON");

        if (OnCardboardChange != null)
        {
            OnCardboardChange(this, new CardboardChangeEventArgs { Activated = true });
        }
    }

    IEnumerator disableVR()
    {
        //Wait for the next frame
        yield return 0;

        // Same one-frame wait as enableVR, after the "None" device load.
        VRSettings.enabled = false;

        Debug.Log("CARDBOARD: OFF");

        if (OnCardboardChange != null)
        {
            OnCardboardChange(this, new CardboardChangeEventArgs { Activated = false });
        }
    }

    /// <summary>
    /// true gives a world-space canvas for headsets and false a screen overlay. In both cases
    /// InitUI_2DMenu, if present, gets reinitUI and then resetToVr.
    /// </summary>
    void switchToVRMenu(bool active)
    {
        if (active)
        {
            this.menuCanvas.renderMode = RenderMode.WorldSpace;
        }
        else
        {
            this.menuCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        InitUI_2DMenu initUI2DMenu = menuCanvas.GetComponent<InitUI_2DMenu>();
        if (initUI2DMenu != null)
        {
            initUI2DMenu.reinitUI();
            initUI2DMenu.resetToVr();
        }
    }

    /// <summary>
    /// Zeroing the local pose places ccCenter exactly on the new parent's origin and orientation.
    /// </summary>
    void assignCCCenterToTransform(Transform newTransform)
    {
        ccCenter.parent = newTransform;
        ccCenter.localPosition = new Vector3();
        ccCenter.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Cardboard and the screen camera both return false; only Oculus and Daydream count.
    /// </summary>
    public bool IsVR()
    {
        return CurrentDeviceUSED == SupportedCameraTypes.Oculus || CurrentDeviceUSED == SupportedCameraTypes.Daydream;
    }
}
