/*
 * Shifts a RectTransform's lower-left offset by a fixed amount when a Text is longer than a
 * character threshold, checked shortly after enabling and only for one camera type.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveBasedOnTextLength : MonoBehaviour
{
    [SerializeField] private Text usedText;

    public int charTreshold = 15;
    public Vector2 moveIfOverTreshold = Vector2.zero;

    private Vector3 defaultPosition;

    private RectTransform rectTransform;
    private Vector2 offsetMin = Vector2.zero;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        defaultPosition = transform.GetComponent<RectTransform>().localPosition;
        // The starting offsetMin is the base for both branches of CheckLength, so repeated checks
        // never add up the shift.
        offsetMin = rectTransform.offsetMin;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so the 0.1 second delay lets Start
        // capture rectTransform and offsetMin before CheckLength uses them.
        if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera) Invoke("CheckLength", 0.1f);
    }

    public void CheckLength()
    {
        if (usedText.text.Length > charTreshold)
        {
            rectTransform.offsetMin = offsetMin + moveIfOverTreshold;
        }
        else
        {
            rectTransform.offsetMin = offsetMin;
        }
    }
}
