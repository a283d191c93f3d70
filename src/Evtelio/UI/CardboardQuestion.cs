/*
 * A yes/no dialog about cardboard mode. Show picks the headline from the current camera type,
 * stores the response callback and can play a scale-and-fade in-animation. A button or the VR back
 * button stores the answer and starts the hide. The callback gets that answer only after the
 * animated hide finishes and the object is deactivated. The in and out animations can be
 * overridden per call. While is_animating is true, button and back input are ignored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class CardboardQuestion : MonoBehaviour, IVRBackButtonInteraction
    {
        [SerializeField]
        private Text Headline;
        [SerializeField]
        private Text Description;
        [SerializeField]
        private Button AcceptButton;
        [SerializeField]
        private Button DeclineButton;

        /// <summary>
        /// Set by Show and cleared just before it is invoked, so each Show delivers at most one
        /// answer.
        /// </summary>
        [SerializeField]
        private Action<bool> callback = null;

        [SerializeField]
        private UiGroupAnimator groupAnimator;
        [SerializeField]
        public float InOutAnimationTime = 0.25f;

        private Coroutine inOutCoroutine = null;
        private bool coroutineBreak = false;

        /// <summary>
        /// The answer passed to the callback; the button handlers write it before starting the
        /// hide.
        /// </summary>
        private bool resultOutput;

        /// <summary>
        /// When set, these replace the default scale-and-fade animations; both are cleared only
        /// after a completed out-animation.
        /// </summary>
        private UiGroupAnimator.AnimationInfomation? overwriteInAnimation = null;
        private UiGroupAnimator.AnimationInfomation? overwriteOutAnimation = null;

        private bool is_animating = false;

        private bool is_open = false;

        public Action<bool> HideStartedCallback { get; set; }
        public bool IsOpen
        {
            get { return is_open; }
        }

        private void Start()
        {
            if(Description != null)
            {
                Description.text = LocalizationSupport.GetString("gyroNotAvaiable");
            }
        }

        public void Show(bool animated, Action<bool> responseAction)
        {
            is_open = true;
            // Without animation or animator, is_animating stays false, so buttons react at once.
            is_animating = animated && groupAnimator;
            callback = responseAction;

            // The mono-screen camera gets the prompt to enable cardboard; every other camera type
            // gets the prompt to disable it.
            if (Headline != null)
                Headline.text = ((lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera) ? LocalizationSupport.GetString("enalbeCardboardMode") : LocalizationSupport.GetString("disableCardboardMode"));

            // The description (text set in Start) is visible only on devices without a gyroscope.
            if (Description != null)
                Description.gameObject.SetActive(!SystemInfo.supportsGyroscope);

            //start animation
            if (animated && groupAnimator)
            {
                // Only one animation may drive the group at a time. The stopped coroutine never
                // reaches its finish handler.
                if (inOutCoroutine != null)
                {
                    StopCoroutine(inOutCoroutine);
                }

                inOutCoroutine = StartCoroutine(StartInAnimation());
            }
        }

        /// <summary>
        /// Always animates, using the given transitions instead of the defaults.
        /// </summary>
        public void Show(Action<bool> responseAction, UiGroupAnimator.AnimationInfomation inAnim, UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteInAnimation = inAnim;
            overwriteOutAnimation = outAnim;
            Show(true, responseAction);
        }

        public void Hide(bool animated)
        {
            // During an animated hide this blocks further button and back input.
            is_animating = animated;

            // Fires before any animation starts, with the animated flag, so listeners react when
            // hiding begins, not when it ends.
            if(HideStartedCallback != null)
            {
                HideStartedCallback(animated);
            }

            if (animated && groupAnimator)
            {
                if (inOutCoroutine != null)
                {
                    StopCoroutine(inOutCoroutine);
                }

                inOutCoroutine = StartCoroutine(StartOutAnimation());
            }
            else
            {
                // On this path the callback is not invoked and the overrides are kept, because
                // only OnOutAnimationFinished does both.
                is_open = false;
                gameObject.SetActive(false);
            }
        }

        public void Hide(UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteOutAnimation = outAnim;
            Hide(true);
        }

        private IEnumerator StartInAnimation()
        {
            coroutineBreak = true;

            if (overwriteInAnimation != null)
            {
                yield return groupAnimator.AnimateAsync(overwriteInAnimation.Value);
            }
            else
            {
                // Default in: the position stays where the group already is, scale goes 0 to 1 and
                // alpha 0 to 1, over InOutAnimationTime (0.25 s unless changed).
                UiGroupAnimator.AnimationInfomation currentAnimation = new UiGroupAnimator.AnimationInfomation();

                currentAnimation.UseLocalPosition = false;
                currentAnimation.StartPosition = groupAnimator.transform.position;
                currentAnimation.GoalPosition = groupAnimator.transform.position;
                currentAnimation.StartScale = Vector3.zero;
                currentAnimation.GoalScale = Vector3.one;
                currentAnimation.StartAlpha = 0;
                currentAnimation.GoalAlpha = 1;
                currentAnimation.Seconds = InOutAnimationTime;

                yield return groupAnimator.AnimateAsync(currentAnimation);
            }

            OnInAnimationFinished();
           
            coroutineBreak = false;
        }

        private IEnumerator StartOutAnimation()
        {
            coroutineBreak = true;

            if (overwriteOutAnimation != null)
            {
                yield return groupAnimator.AnimateAsync(overwriteOutAnimation.Value);
            }
            else
            {
                // Default out is the reverse: scale 1 to 0, alpha 1 to 0, same duration and
                // position.
                UiGroupAnimator.AnimationInfomation currentAnimation = new UiGroupAnimator.AnimationInfomation();

                currentAnimation.UseLocalPosition = false;
                currentAnimation.StartPosition = groupAnimator.transform.position;
                currentAnimation.GoalPosition = groupAnimator.transform.position;
                currentAnimation.StartScale = Vector3.one;
                currentAnimation.GoalScale = Vector3.zero;
                currentAnimation.StartAlpha = 1;
                currentAnimation.GoalAlpha = 0;
                currentAnimation.Seconds = InOutAnimationTime;

                yield return groupAnimator.AnimateAsync(currentAnimation);
            }

            OnOutAnimationFinished();

            coroutineBreak = false;
        }

        private void OnInAnimationFinished()
        {
            is_animating = false;
        }

        private void OnOutAnimationFinished()
        {
            is_open = false;
            is_animating = false;
            
            gameObject.SetActive(false);

            overwriteInAnimation = null;
            overwriteOutAnimation = null;

            // The callback is copied and cleared before the call, so a callback that calls Show
            // again keeps the new callback it registers.
            Action<bool> tmpCallback = callback;
            callback = null;
            
            if (tmpCallback != null)
            {
                tmpCallback(resultOutput);
            }
        }

        public void OnButtonClicked(bool accept)
        {
            // Clicks during an in or out animation are dropped. Otherwise the answer is stored and
            // delivered once the hide animation completes.
            if (is_animating)
                return;

            UiSFX.Instance.Click();

            resultOutput = accept;
            Hide(true);
        }

        public void OnVRBackButtonInteractionDetected()
        {
            if (is_animating)
                return;

            UiSFX.Instance.Click();

            // The VR back button counts as declining.
            resultOutput = false;
            Hide(true);
        }
    }
}
