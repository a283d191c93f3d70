using Evtelio.UI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An item slot of a selection screen. A tap hands the item's data to the screen's
/// ViewController and to its VideoPager, unless the tap ends a swipe.
/// </summary>
public class lanroLia_VideoObjectClick : MonoBehaviour, IPointerClickHandler, ISubmitHandler
{
    public Services.VO.BaseVO videoInfo;
    public lanroLia_SwipeToSelect assignSwipeControl;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        OnClick();
    }

    public void OnClick()
    {
        if (videoInfo == null || (assignSwipeControl != null && assignSwipeControl.IsSwiping))
            return;

        UiSFX.Instance.Click();

        ViewController view = GetComponentInParent<ViewController>();
        if (view != null)
            view.OnViewObjClick(this, new ViewObjClickEventArgs(videoInfo));

        VideoPager pager = GetComponentInParent<VideoPager>();
        if (pager != null)
            pager.OnItemClicked(videoInfo);
    }
}
