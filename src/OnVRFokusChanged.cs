/*
 * Forwards OVRManager's VR focus events to inspector-assigned UnityEvents, subscribing in Start
 * and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnVRFokusChanged : MonoBehaviour
{
    public bool OnlyCallAquiredIfFokusWasLostBefore;

    public UnityEvent OnVrFokusAquired;

    public UnityEvent OnVrFokusLost;

    private bool wasLost;

    private void Start()
    {
        OVRManager.VrFocusAcquired += VrFocusAquired;
        OVRManager.VrFocusLost += VrFocusLost;
    }

    private void OnDestroy()
    {
        OVRManager.VrFocusAcquired -= VrFocusAquired;
        OVRManager.VrFocusLost -= VrFocusLost;
    }

    public void VrFocusAquired()
    {
        Debug.Log("VrFocusAquired");
        // With the flag set, the acquired event fires only after a loss has been seen; wasLost is
        // never reset, so every later acquisition fires too.
        if (!OnlyCallAquiredIfFokusWasLostBefore || (OnlyCallAquiredIfFokusWasLostBefore && wasLost)) OnVrFokusAquired.Invoke();
    }

    public void VrFocusLost()
    {
        Debug.Log("VrFocusLost");
        wasLost = true;
        OnVrFokusLost.Invoke();
    }
}
