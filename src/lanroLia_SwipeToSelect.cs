using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Swipe over a selection screen: a horizontal swipe of at least minSwipeDistance pixels turns
/// the pager's page (to the left: next page). The tap that ends a swipe selects no item.
/// </summary>
public class lanroLia_SwipeToSelect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private VideoPager pager;
    [SerializeField] private float minSwipeDistance = 50f;

    private Vector2 downPosition;

    public bool IsSwiping { get; private set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        downPosition = eventData.position;
        IsSwiping = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Swipe(eventData.position.x - downPosition.x);
    }

    public void Swipe(float deltaX)
    {
        IsSwiping = Mathf.Abs(deltaX) >= minSwipeDistance;
        if (!IsSwiping)
            return;

        if (pager == null)
            pager = GetComponentInParent<VideoPager>();

        if (deltaX < 0)
            pager.NextPage();
        else
            pager.PreviousPage();
    }
}
