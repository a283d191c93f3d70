using UnityEngine;

namespace Evtelio.UI
{
    /// <summary>
    /// A screen of the start sequence that EvtelioGame shows in turn. The screen calls
    /// ScreenIsReady when it is done; EvtelioGame then hides it and shows the next one.
    /// </summary>
    public class IntroScreen : MonoBehaviour
    {
        [SerializeField, Tooltip("Fade time of the in and out transitions.")]
        protected float transitionSeconds = Const.App.IntroDialogFadeTime;

        /// <summary>
        /// Set by ScreenIsReady, cleared by ShowInternal.
        /// </summary>
        public bool IsReady { get; private set; }

        /// <summary>
        /// When true at its turn the screen is not shown at all.
        /// </summary>
        public virtual bool DontShowAndSkip
        {
            get { return false; }
        }

        public virtual void ShowInternal()
        {
            IsReady = false;
            gameObject.SetActive(true);
        }

        public virtual void HideInternal()
        {
            gameObject.SetActive(false);
        }

        protected void ScreenIsReady()
        {
            IsReady = true;
        }

        /// <summary>
        /// Fade in place.
        /// </summary>
        protected UiGroupAnimator.AnimationInfomation GetInTransition()
        {
            return Transition(0f, 1f);
        }

        /// <summary>
        /// Fade out in place.
        /// </summary>
        protected UiGroupAnimator.AnimationInfomation GetOutTransition()
        {
            return Transition(1f, 0f);
        }

        private UiGroupAnimator.AnimationInfomation Transition(float startAlpha, float goalAlpha)
        {
            return new UiGroupAnimator.AnimationInfomation
            {
                UseLocalPosition = false,
                StartPosition = transform.position,
                GoalPosition = transform.position,
                StartScale = Vector3.one,
                GoalScale = Vector3.one,
                StartAlpha = startAlpha,
                GoalAlpha = goalAlpha,
                Seconds = transitionSeconds,
            };
        }
    }
}
