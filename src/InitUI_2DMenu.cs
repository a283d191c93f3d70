using UnityEngine;
using Evtelio.Event;
using System;

/// <summary>
/// Step of initial setup in the 2dMenu mode.
/// </summary>
public class InitUI_2DMenu : MonoBehaviour {

    [SerializeField]
    VideoPager mainSelection;

    [SerializeField]
    PreviewImageSwitcher videoPreviewImage;

    /// <summary>
    /// Position of the transform when in VR mode
    /// </summary>
    [NonSerialized]
    private Vector3 vrPos;
    /// <summary>
    /// Scale of the transform when in VR mode
    /// </summary>
    [NonSerialized]
    private Vector3 vrScale;
    /// <summary>
    /// Size delta the rect transform has when in VR mode 
    /// </summary>
    [NonSerialized]
    private Vector2 vrSizeDelta;
    /// <summary>
    /// Cache the child components in this transform that implement this class
    /// </summary>
    [NonSerialized]
    private DisableInVRModes[] disableInVr;

    /// <summary>
    /// Cache the Vr positional info when the script is first woken up. Also cache the components that should disable themselves in other modes.
    /// </summary>
    public void Awake()
    {
        // Awake runs before any mode switch, so the values read here are the VR layout that
        // resetToVr later restores.
        RectTransform t = this.GetComponent<RectTransform>();

        vrPos = t.localPosition;
        vrScale = t.localScale;
        // Size delta is cached too because the rect's size, not only its position and scale,
        // differs between modes.
        vrSizeDelta = t.sizeDelta;
        Calladex.RemoteLog.Log("Information", "Pos " + vrPos + " with vrScale " + vrScale);
        // Passing true includes inactive children, so components hidden at startup are still reset
        // by resetToVr.
        disableInVr = this.GetComponentsInChildren<DisableInVRModes>(true);
    }

    /// <summary>
    /// Initializes the UI with data sets e.g, Preview images. Also check a few import component objects that should be inspector assigned
    /// </summary>
    public void Start()
    {
        // Try to initialize the UI when the script needs to run for the first time
        if (mainSelection == null)
        {
            // Failing in Start surfaces a missing inspector reference at load instead of at the
            // first use.
            throw new System.NullReferenceException("MainSelection property is empty. Please drag a VideoPager to the " + this.GetType() + " prefab.");
        }

        if (videoPreviewImage == null)
        {
            throw new System.NullReferenceException("VideoPreviewImage property is empty. Please drag a PreviewImageSwitcher to the " + this.GetType() + " prefab.");
        }
    }

    /// <summary>
    /// Init the video preview image.
    /// </summary>
    public void reinitUI()
    {
        // Setup Video Preview Image
        if (videoPreviewImage != null)
        {
            videoPreviewImage.init();
        }
    }

    /// <summary>
    /// Will set the transform back to the values it had in VR mode.
    /// </summary>
    public void resetToVr()
    {
        // This must stay the same RectTransform that Awake cached from, or the restored values
        // won't match.
        RectTransform t = this.GetComponent<RectTransform>();
        
        t.localPosition = vrPos;
        t.localScale = vrScale;
        t.sizeDelta = vrSizeDelta;
        // Visibility is refreshed after the layout is restored, so each child sees the VR layout
        // when it re-evaluates.
        foreach(DisableInVRModes d in disableInVr)
        {
            d.reInitVisibility();
        }

    }

}
