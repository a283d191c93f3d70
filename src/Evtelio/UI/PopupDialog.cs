/*
 * Modal dialog with a headline, a description and up to five generated buttons, which reports the
 * chosen button index to a one-shot callback once it has closed. Callers set text, buttons and
 * callback, then call Show; a button click, the VR back button or the auto-close timer leads to
 * Hide. Animated show and hide share a single coroutine slot, so starting one transition stops the
 * running one. The end of an animated hide is the only place that clears the override animations
 * and fires the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class PopupDialog : MonoBehaviour, IVRBackButtonInteraction
    {
        [SerializeField] private Text Headline;
        [SerializeField] private Text Description;
        [SerializeField] private GameObject buttonPref;
        /// <summary>
        /// Set by SetCallback and cleared when an animated hide finishes, so each callback fires at
        /// most once.
        /// </summary>
        [SerializeField] private Action<int> callback;

        [SerializeField] public bool AutoClose;
        [SerializeField] private float autoCloseTime = 3f;
        [SerializeField] private HorizontalLayoutGroup buttongroup;
        /// <summary>
        /// Index passed to the callback when the auto-close timer closes the dialog, as if that
        /// button had been clicked.
        /// </summary>
        [SerializeField] public int AutoClickButton;
        [SerializeField] private UiGroupAnimator groupAnimator;
        [SerializeField] public float InOutAnimationTime = 0.5f;

        /// <summary>
        /// Reusable button slots; SetButtons ignores any texts beyond the fifth.
        /// </summary>
        private GameObject[] buttons = new GameObject[5];
        /// <summary>
        /// Index of the clicked button, or -1 when the dialog closed without a choice, as via the
        /// back button; -1 suppresses the callback.
        /// </summary>
        private int buttonInteractionIndex = -1;
        private Coroutine inOutCoroutine;
        /// <summary>
        /// True while an in or out animation runs; the auto-close timer does nothing in that
        /// window.
        /// </summary>
        private bool coroutineBreak;

        /// <summary>
        /// Optional animations that replace the default scale-and-fade for one open/close cycle;
        /// both are cleared after the out animation.
        /// </summary>
        private UiGroupAnimator.AnimationInfomation? overwriteInAnimation = null;
        private UiGroupAnimator.AnimationInfomation? overwriteOutAnimation = null;

        /// <summary>
        /// Blocks button and back-button input during transitions; Show(false) and the end of each
        /// animation clear it.
        /// </summary>
        private bool is_animating;
        private bool is_open;

        public Action<bool> HideStartedCallback { get; set; }

        public bool IsOpen
        {
            get { return is_open; }
        }

        /// <summary>
        /// Fails fast with MissingFieldException when the button prefab or the layout group is not
        /// assigned in the inspector.
        /// </summary>
        private void Awake()
        {
            if (buttonPref == null)
            {
                throw new MissingFieldException("Button prefab is empty. Please drag a button to the " + GetType() +
                                          " prefab.");
            }

            if (buttongroup == null)
            {
                throw new MissingFieldException(
                    "Button group gameobject is empty. Please drag a gameobject with the button layout into the " + GetType() +
                    " field.");
            }

        }

        /// <summary>
        /// Resets the choice to -1 for a new round; any running transition is stopped before the in
        /// transition starts.
        /// </summary>
        public void Show(bool animated)
        {
            is_open = true;
            buttonInteractionIndex = -1;
            is_animating = animated;
            if (animated && groupAnimator)
            {
                if (inOutCoroutine != null)
                {
                    StopCoroutine(inOutCoroutine);
                }
                inOutCoroutine = StartCoroutine(InOutAnimation(true));
            }
        }

        public void Show(UiGroupAnimator.AnimationInfomation inAnim, UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteInAnimation = inAnim;
            overwriteOutAnimation = outAnim;
            Show(true);
        }

        /// <summary>
        /// Notifies HideStartedCallback first. Without animation the object is deactivated at once,
        /// and the callback is neither invoked nor cleared, so it stays for the next close.
        /// </summary>
        public void Hide(bool animated)
        {
            is_animating = animated;
            if (HideStartedCallback != null)
            {
                HideStartedCallback(animated);
            }

            if (animated && groupAnimator)
            {
                if (inOutCoroutine != null)
                {
                    StopCoroutine(inOutCoroutine);
                }
                inOutCoroutine = StartCoroutine(InOutAnimation(false));
            }
            else
            {
                is_open = false;
                gameObject.SetActive(false);
            }
        }

        public void Hide(UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteOutAnimation = outAnim;
            Hide(true);
        }

        public void SetText(string text, string description)
        {
            Headline.text = text;
            Description.text = description;
        }

        /// <summary>
        /// Labels one button per text, creating buttons from the prefab only for empty slots, and
        /// destroys buttons in slots past the text count. Example: SetButtons("OK", "Cancel")
        /// labels slots 0 and 1 and empties slots 2 to 4.
        /// </summary>
        public void SetButtons(params string[] buttonTexts)
        {
            if (buttongroup == null)
            {
                return;
            }

            for (int slot = 0; slot < buttons.Length; slot++)
            {
                if (slot < buttonTexts.Length)
                {
                    // Copied per iteration because a lambda would otherwise capture the single
                    // shared loop variable and every button would report its final value.
                    int buttonID = slot;
                    GameObject button = buttons[buttonID];
                    if (button == null)
                    {
                        button = Instantiate(buttonPref, buttongroup.transform, false);
                        // The listener is attached only when the button is created, so relabelling
                        // an existing button does not stack listeners.
                        button.GetComponent<Button>().onClick.AddListener(() => OnButtonClicked(buttonID));
                    }

                    button.GetComponentInChildren<Text>().text = buttonTexts[buttonID];
                    buttons[buttonID] = button;
                }
                else
                {
                    Destroy(buttons[slot]);
                    buttons[slot] = null;
                }
            }
            LayoutRebuilder.MarkLayoutForRebuild(buttongroup.transform as RectTransform); // can help to refresh the layout view
        }

        public void SetCallback(Action<int> callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Clears AutoClose so a later Show does not start another timer unless the caller sets it
        /// again.
        /// </summary>
        public void OnAutoClose()
        {
            buttonInteractionIndex = AutoClickButton;
            AutoClose = false;
            Hide(true);
        }

        /// <summary>
        /// Uses the override animation for this direction if one is set, otherwise scales and fades
        /// the group in place between zero and full size over InOutAnimationTime.
        /// </summary>
        private IEnumerator InOutAnimation(bool @in)
        {
            coroutineBreak = true;
            UiGroupAnimator.AnimationInfomation storeAnimation;
            if (@in && overwriteInAnimation.HasValue)
            {
                storeAnimation = overwriteInAnimation.Value;
            }
            else if (!@in && overwriteOutAnimation.HasValue)
            {
                storeAnimation = overwriteOutAnimation.Value;
            }
            else
            {
                UiGroupAnimator.AnimationInfomation currentAnimation = new UiGroupAnimator.AnimationInfomation();
                currentAnimation.UseLocalPosition = false;
                currentAnimation.StartPosition = groupAnimator.transform.position;
                currentAnimation.GoalPosition = groupAnimator.transform.position;
                currentAnimation.StartScale = @in ? Vector3.zero : Vector3.one;
                currentAnimation.GoalScale = @in ? Vector3.one : Vector3.zero;
                currentAnimation.StartAlpha = @in ? 0f : 1f;
                currentAnimation.GoalAlpha = @in ? 1f : 0f;
                currentAnimation.Seconds = InOutAnimationTime;

                storeAnimation = currentAnimation;
            }

            yield return groupAnimator.AnimateAsync(storeAnimation, 0f);
            if (@in)
            {
                OnInAnimationFinished();
            }
            else
            {
                OnOutAnimationFinished();
            }
            coroutineBreak = false;
        }

        private void OnInAnimationFinished()
        {
            is_animating = false;

            if (AutoClose)
            {
                // The timer re-checks state when it fires, so a dialog already closed or in a
                // transition is left alone.
                StartCoroutine(Timer.StartRealtime(autoCloseTime, () =>
                {
                    if (is_open && !coroutineBreak)
                    {
                        OnAutoClose();
                    }
                }));
            }
        }

        private void OnOutAnimationFinished()
        {
            is_animating = false;
            is_open = false;
            gameObject.SetActive(false);
            overwriteInAnimation = null;
            overwriteOutAnimation = null;
            // The field is cleared before the call, so a callback that reopens the dialog and sets
            // a new callback keeps that new one.
            var callbackRef = callback;
            callback = null;
            if (callbackRef != null && buttonInteractionIndex >= 0)
            {
                callbackRef(buttonInteractionIndex);
            }
        }

        /// <summary>
        /// Wired to each button by SetButtons; ignored while a transition runs, so a double click
        /// cannot restart the hide.
        /// </summary>
        public void OnButtonClicked(int buttonId)
        {
            if (is_animating)
            {
                return;
            }

            UiSFX.Instance.Click();
            buttonInteractionIndex = buttonId;

            AutoClose = false;
            Hide(true);
        }

        /// <summary>
        /// Closes without setting a choice, so buttonInteractionIndex stays -1 and no callback
        /// fires.
        /// </summary>
        public void OnVRBackButtonInteractionDetected()
        {
            if (is_animating)
            {
                return;
            }

            UiSFX.Instance.Click();

            Hide(true);
        }
    }
}
