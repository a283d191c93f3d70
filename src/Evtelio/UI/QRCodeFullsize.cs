/*
 * Full-screen overlay showing a QR code texture, closed by its close button or the VR back button.
 * Show stores a response action that runs once after an animated hide finishes; the position
 * overload animates the overlay out of and back into a given world point. Show and hide share one
 * coroutine slot, so starting a transition stops the running one, and override animations last for
 * one open/close cycle.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class QRCodeFullsize : MonoBehaviour, IVRBackButtonInteraction
    {
        [SerializeField] private Button CloseButton;
        [SerializeField] private Image QRCodeImage;
        [SerializeField] private Texture2D content;
        [SerializeField] private Action callback;
        [SerializeField] private UiGroupAnimator groupAnimator;
        [SerializeField] public float InOutAnimationTime = 0.5f;

        private Coroutine inOutCoroutine;
        private bool coroutineBreak;
        private UiGroupAnimator.AnimationInfomation? overwriteInAnimation = null;
        private UiGroupAnimator.AnimationInfomation? overwriteOutAnimation = null;

        /// <summary>
        /// Blocks the close button and back button during transitions; cleared when each animation
        /// ends.
        /// </summary>
        private bool is_animating;
        private bool is_open;

        /// <summary>
        /// Setting it rebuilds the displayed sprite over the whole texture, with a bottom-left
        /// pivot and one pixel per unit.
        /// </summary>
        public Texture2D Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                Sprite sprite = Sprite.Create(content, new Rect(0,0,content.width, content.height), new Vector2(), 1f);
                QRCodeImage.sprite = sprite;
            }
        }

        public Action<bool> HideStartedCallback { get; set; }

        public bool IsOpen
        {
            get { return is_open; }
        }

        /// <summary>
        /// Replaces any stored response action. With animation the in transition restarts from its
        /// beginning, and input stays blocked until it finishes.
        /// </summary>
        public void Show(bool animated, Action responseAction)
        {
            is_open = true;
            callback = responseAction;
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

        public void Show(Action responseAction, UiGroupAnimator.AnimationInfomation inAnim, UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteInAnimation = inAnim;
            overwriteOutAnimation = outAnim;
            Show(true, responseAction);
        }

        /// <summary>
        /// Grows from pos to the overlay's current position and shrinks back to pos on hide.
        /// Because that leaves the group at pos, the wrapped action moves it back to startPos
        /// before calling responseAction.
        /// </summary>
        public void Show(Vector3 pos, Action responseAction)
        {
            Vector3 startPos = groupAnimator.transform.position;
            var inAnim = new UiGroupAnimator.AnimationInfomation()
            {
                UseLocalPosition = false,
                StartPosition = pos,  
                GoalPosition = groupAnimator.transform.position,
                StartScale = Vector3.zero,
                GoalScale = Vector3.one,
                StartAlpha = 0,
                GoalAlpha = 1,
                Seconds = InOutAnimationTime
            };

            var outAnim = new UiGroupAnimator.AnimationInfomation()
            {
                UseLocalPosition = false,
                StartPosition = startPos,
                GoalPosition = pos,
                StartScale = Vector3.one,
                GoalScale = Vector3.zero,
                StartAlpha = 1,
                GoalAlpha = 0,
                Seconds = InOutAnimationTime
            };
            overwriteInAnimation = inAnim;
            overwriteOutAnimation = outAnim;
            Show(true, ()=>
            {
                groupAnimator.transform.position = startPos;

                if (responseAction != null)
                {
                    responseAction();
                }
            });
        }

        /// <summary>
        /// Notifies HideStartedCallback before taking either path.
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
               // An immediate hide skips OnOutAnimationFinished, so the response action is neither
               // invoked nor cleared; the override animations end with this cycle.
               is_open = false;
               overwriteInAnimation = null;
               overwriteOutAnimation = null;
               gameObject.SetActive(false);
            }
        }

        public void Hide(UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteOutAnimation = outAnim;
            Hide(true);
        }

        /// <summary>
        /// Picks the override for this direction, or builds an in-place scale and fade; for
        /// example, in goes from scale 0 and alpha 0 to scale 1 and alpha 1 over
        /// InOutAnimationTime.
        /// </summary>
        private IEnumerator InOutAnimation(bool @in)
        {
            // Held true for the whole transition and reset only if it runs to its end.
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
        }

        private void OnOutAnimationFinished()
        {
            is_open = false;
            is_animating = false;
            gameObject.SetActive(false);
            overwriteInAnimation = null;
            overwriteOutAnimation = null;
            // Cleared before the call, so an action that calls Show again keeps its new response
            // action.
            var callbackRef = callback;
            callback = null;
            if(callbackRef != null)
            {
                callbackRef();
            }
        }

        /// <summary>
        /// There is no choice index here: every animated close that reaches its end runs the
        /// response action.
        /// </summary>
        public void OnButtonClicked()
        {
            if (is_animating)
            {
                return;
            }

            UiSFX.Instance.Click();
            Hide(true);
        }

        /// <summary>
        /// Same path as the close button; ignored while a transition runs.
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
