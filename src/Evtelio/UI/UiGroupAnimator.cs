using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    /// <summary>
    /// Animates position, scale and the alpha of every Graphic below this object. A new animation
    /// takes over from one still running, unless that one began in the same frame: a screen
    /// switched to itself gets its fade-in and its fade-out at once, and stays shown.
    /// </summary>
    public class UiGroupAnimator : MonoBehaviour
    {
        [Serializable]
        public struct AnimationInfomation
        {
            public bool UseLocalPosition;
            public Vector3 StartPosition;
            public Vector3 GoalPosition;
            public Vector3 StartScale;
            public Vector3 GoalScale;
            public float StartAlpha;
            public float GoalAlpha;
            public float Seconds;
            public float Delay;
        }

        private Graphic[] graphics;
        private int animationId;
        private int startFrame = -1;

        public bool isAnimating { get; private set; }

        private void Awake()
        {
            ReAssignChildren();
        }

        private void OnDisable()
        {
            isAnimating = false;
        }

        /// <summary>
        /// Collects the Graphics below this object again (inactive ones too).
        /// </summary>
        public void ReAssignChildren()
        {
            graphics = GetComponentsInChildren<Graphic>(true);
        }

        /// <summary>
        /// Applies the start values at once.
        /// </summary>
        public void AnimateManual(AnimationInfomation info)
        {
            animationId++;
            isAnimating = false;
            Apply(info, 0f);
        }

        /// <summary>
        /// Waits info.Delay plus delay seconds, then moves from the start to the goal values over
        /// info.Seconds.
        /// </summary>
        public IEnumerator AnimateAsync(AnimationInfomation info, float delay = 0f)
        {
            if (isAnimating && startFrame == Time.frameCount)
                yield break;
            startFrame = Time.frameCount;
            int id = ++animationId;
            isAnimating = true;

            if (info.Delay + delay > 0f)
            {
                yield return new WaitForSeconds(info.Delay + delay);
                if (id != animationId)
                    yield break;
            }

            float elapsed = 0f;
            while (elapsed < info.Seconds)
            {
                Apply(info, elapsed / info.Seconds);
                yield return null;
                if (id != animationId)
                    yield break;
                elapsed += Time.deltaTime;
            }

            Apply(info, 1f);
            isAnimating = false;
        }

        private void Apply(AnimationInfomation info, float t)
        {
            Vector3 position = info.StartPosition + (info.GoalPosition - info.StartPosition) * t;
            if (info.UseLocalPosition)
                transform.localPosition = position;
            else
                transform.position = position;

            transform.localScale = info.StartScale + (info.GoalScale - info.StartScale) * t;

            if (graphics == null)
                ReAssignChildren();

            float alpha = Mathf.Lerp(info.StartAlpha, info.GoalAlpha, t);
            foreach (Graphic graphic in graphics)
            {
                if (graphic == null)
                    continue;
                Color color = graphic.color;
                color.a = alpha;
                graphic.color = color;
            }
        }
    }
}
