/*
 * Intro screen shown while the service proxy loads content, skipped entirely when loading is
 * already done. Once shown and started it animates in, cycles random loading texts and calls
 * ScreenIsReady when IsLoadingReady turns true; offline it shows a fixed no-internet text instead
 * and never reports ready. A loading error from the proxy stops the text cycle and shows a failure
 * message.
 */
using System;
using System.Collections;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.UI;
using Event = Evtelio.Services.GoogleAnalytics.Event;

namespace Evtelio.UI
{
    public class PreloadingIntro : IntroScreen
    {
        private bool initialized;
        /// <summary>
        /// Remembers a ShowInternal call that arrives before Start, which then starts OnShow
        /// itself.
        /// </summary>
        private bool showRequested;

        [SerializeField] private Text HeadlineText;
        [SerializeField] private Text DescriptionText;
        [SerializeField] private GameObject LoadingIndicator;

        private UiGroupAnimator animator;
        private Coroutine textCoroutine;
        private Coroutine aniCoroutine;

        public override bool DontShowAndSkip
        {
            get { return EvtelioGame.Instance.ServiceProxy.IsLoadingReady; }
        }

        private void Awake()
        {
            animator = GetComponent<UiGroupAnimator>();
        }

        void Start()
        {
            initialized = true;

            if (showRequested)
            {
                aniCoroutine = StartCoroutine(OnShow());
            }

            HeadlineText.text = LocalizationSupport.GetString("wifiStateHead");

            // Subscribed in Start and removed in OnDestroy.
            EvtelioGame.Instance.ServiceProxy.OnRequestItterationsExhausted += OnLoadingErrorOccured;
        }

        /// <summary>
        /// Unsubscribes only if Start ran and subscribed, and skips it when the game instance is
        /// already gone.
        /// </summary>
        void OnDestroy()
        {
            if (initialized && EvtelioGame.Instance != null)
                EvtelioGame.Instance.ServiceProxy.OnRequestItterationsExhausted -= OnLoadingErrorOccured;
        }

        public override void ShowInternal()
        {
            base.ShowInternal();
            showRequested = true;
            if (initialized)
            {
                aniCoroutine = StartCoroutine(OnShow());
            }
        }

        IEnumerator OnShow()
        {
            // No internet
            if (NetworkHelper.IsOffline())
            {
                if (LoadingIndicator != null)
                {
                    LoadingIndicator.SetActive(false);
                }
                DescriptionText.text = LocalizationSupport.GetString("internetStateDesc");
                yield return animator.AnimateAsync(GetInTransition(), 0f);
                if (aniCoroutine != null)
                {
                    StopCoroutine(aniCoroutine);
                }
                yield break;
            }

            // Animate IN
            yield return animator.AnimateAsync(GetInTransition(), 0f);

            // Change text
            textCoroutine = StartCoroutine(CycleText());

            // Polls every frame; ScreenIsReady still runs once loading completes, even if a
            // loading error was shown meanwhile.
            yield return new WaitUntil(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady);
            ScreenIsReady();
        }

        /// <summary>
        /// Stops the text cycle, then animates out and deactivates the object.
        /// </summary>
        public override void HideInternal()
        {
            if (textCoroutine != null)
            {
                StopCoroutine(textCoroutine);
            }

            StartCoroutine(OnHide());
        }

        IEnumerator OnHide()
        {
            yield return animator.AnimateAsync(GetOutTransition(), 0f);
            gameObject.SetActive(false);
        }

        IEnumerator CycleText()
        {
            // Random.Range with ints excludes the upper bound, so the key is one of
            // preloadingDesc1 to preloadingDesc7.
            DescriptionText.text = LocalizationSupport.GetString("preloadingDesc" + UnityEngine.Random.Range(1, 8));
            yield return new WaitForSeconds(Const.App.FunTextDuration);

            // Each run starts its successor and stores its handle, so stopping textCoroutine stops
            // the current cycle.
            textCoroutine = StartCoroutine(CycleText());
        }

        /// <summary>
        /// Only the texts, the indicator and an analytics event change here; the loading wait in
        /// OnShow keeps running.
        /// </summary>
        public void OnLoadingErrorOccured(object sender, EventArgs args)
        {
            if (textCoroutine != null)
            {
                StopCoroutine(textCoroutine);
            }
            if (LoadingIndicator != null)
            {
                LoadingIndicator.SetActive(false);
            }
            DescriptionText.text = LocalizationSupport.GetString("downloadFailedDesc");
            Evtelio.Services.GoogleAnalytics.Event.PreloadAssetsFailed();
        }
    }
}
