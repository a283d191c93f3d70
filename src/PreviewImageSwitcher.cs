using Services.VO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton showing the preview (overview) image of the selected video on the detail screen.
/// </summary>
public class PreviewImageSwitcher : MonoBehaviour
{
    private static PreviewImageSwitcher instance;

    [SerializeField] private Image previewImage;

    private int switchId;

    public static PreviewImageSwitcher Instance
    {
        get { return instance; }
    }

    public ProductVO CurrentVideo { get; private set; }

    /// <summary>
    /// True from a switch until its image has arrived (or failed).
    /// </summary>
    public bool IsSwitching { get; private set; }

    private void Awake()
    {
        if (instance != null && instance != this)
            Destroy(this);
        else
            instance = this;
    }

    /// <summary>
    /// Shows the current video's image again, e.g. after the menu changed its mode.
    /// </summary>
    public void init()
    {
        instance = this;
        if (CurrentVideo != null)
            SwitchToVideo(CurrentVideo);
    }

    /// <summary>
    /// Refused (false) while the previous switch is still loading its image.
    /// </summary>
    public bool SwitchToVideoAsync(ProductVO video)
    {
        if (IsSwitching)
            return false;

        SwitchToVideo(video);
        return true;
    }

    public void SwitchToVideo(ProductVO video)
    {
        CurrentVideo = video;
        IsSwitching = true;
        int id = ++switchId;

        global::Services.ImageLoader.GetImage(video.Images != null ? video.Images.Overview : null, (global::Services.ImageLoaderResult result) =>
        {
            // A later switch wins over an image that arrives late.
            if (id != switchId)
                return;

            IsSwitching = false;
            if (!result.IsValid())
                return;

            if (previewImage != null)
                previewImage.sprite = result.AsSprite();
        });
    }
}
