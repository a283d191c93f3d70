/*
 * Plays an in-transition on the required UiGroupAnimator when shown, then sets isShown and, if
 * useTimer is on, reports the screen ready after timerDuration seconds. The skip button reports
 * ready sooner. Hiding clears isShown at once, so a timer or skip that fires during or after the
 * out-transition does nothing. When the out-transition ends, the object is deactivated.
 */
using System.Collections;
using UnityEngine;

namespace Evtelio.UI {
    [RequireComponent(typeof(UiGroupAnimator))]
    public class AnimatedIntroScreen : IntroScreen {
        UiGroupAnimator animator;

        bool isShown;
        [SerializeField] GameObject skipButton;

        [SerializeField, Tooltip("Use timer to send intro screen ready. If you don't use it, its necessary to call ScreenIsReady() manualy.")] bool useTimer = true;
        [SerializeField, Tooltip("How long the screen should be viewed. Only used if 'Used Timer' is set.")] float timerDuration = 10f;

        void Awake() {
            animator = GetComponent<UiGroupAnimator>();
        }

        public override void ShowInternal() {
            base.ShowInternal();

            skipButton.SetActive(true);

            StartCoroutine(OnShow());
        }

        IEnumerator OnShow() {
            yield return animator.AnimateAsync(GetInTransition());
            isShown = true;

            if (useTimer)
                yield return Utils.Timer.Start(timerDuration, () => {
                    // The timer fires blindly after timerDuration, so it re-checks that no
                    // animation is running and that the screen has not been hidden meanwhile.
                    if (!animator.isAnimating && isShown)
                        ScreenIsReady();
                });
        }

        public override void HideInternal() {
            isShown = false;
            StartCoroutine(OnHide());
        }

        IEnumerator OnHide() {
            yield return animator.AnimateAsync(GetOutTransition());
            gameObject.SetActive(false);
        }

        public void OnSkipRequested() {
            //Skip button clicked
            if (!animator.isAnimating && isShown)
                ScreenIsReady();
        }
    }
}
