/*
 * Serves as the app's single entry object. Awake starts an analytics session, adds the service
 * proxy and chains its initialisation to data preparation, creates an inactive purchaser child and
 * registers the push handler. Start runs the intro screens in sequence. Each time the proxy
 * reports data ready, the store ids are handed to the purchaser. A "new content" push sets a
 * static flag, and Update starts the dialog once, when the intro, the loading and the current
 * screen allow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Evtelio.Purchase;
using Evtelio.Services;
using Evtelio.UI;
using Calladex;

namespace Evtelio
{
    /// <summary>
    /// The start of the app: creates and holds the service proxy, the purchaser and analytics,
    /// runs the intro screens, starts purchasing once the data is ready and listens for push
    /// notifications.
    /// </summary>
    public class EvtelioGame : MonoBehaviour
    {
        /// <summary>
        /// Compared with the "type" entry of a push's additional data in
        /// HandleNotificationReceived.
        /// </summary>
        public const string NewContentPushType = "new_content";

        private static EvtelioGame instance;
        /// <summary>
        /// Static so the static push handler can set it without an instance.
        /// </summary>
        private static bool newDataReceived;
        /// <summary>
        /// Keeps Update from starting the dialog coroutine again every frame until
        /// NewDataReceivedFlagHandled clears both flags.
        /// </summary>
        private static bool newDataDialogRequested;

        [Tooltip("Intro screens, shown one after the other.")]
        public List<IntroScreen> IntroScreens = new List<IntroScreen>();

        private GameObject purchaserObject;

        public static EvtelioGame Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Set by a "new content" push; MenuSwitcher clears it through NewDataReceivedFlagHandled
        /// when it opens the dialog.
        /// </summary>
        public static bool NewDataReceived
        {
            get { return newDataReceived; }
        }

        public ServiceProxy ServiceProxy { get; private set; }
        public IPurchaseController Purchaser { get; private set; }
        public GoogleAnalytics Analytics { get; private set; }

        /// <summary>
        /// True once every intro screen was shown or skipped.
        /// </summary>
        public bool IntroFinished { get; private set; }

        public string UniqueUserDiviceId
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        /// <summary>
        /// A screen diagonal of 7 inches or more counts as a tablet.
        /// </summary>
        public bool IsTablet
        {
            get
            {
                // Unity reports 0 when the dpi is unknown; the division would then give infinity,
                // and the device would count as a tablet.
                if (Screen.dpi <= 0f)
                    return false;

                float width = Screen.width / Screen.dpi;
                float height = Screen.height / Screen.dpi;
                // Example: 1920 by 1080 at 320 dpi gives 6 by 3.375 inches, a diagonal of about
                // 6.88, so not a tablet.
                return Math.Sqrt(width * width + height * height) >= 7.0;
            }
        }

        /// <summary>
        /// Clearing both flags lets a later push request the dialog again.
        /// </summary>
        public static void NewDataReceivedFlagHandled()
        {
            newDataReceived = false;
            newDataDialogRequested = false;
        }

        private void Awake()
        {
            // A second instance removes only this component and returns before creating any
            // services, so its Analytics stays null and its OnDestroy stops no session.
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;

            Analytics = new GoogleAnalytics();
            Analytics.StartSession();

            ServiceProxy = gameObject.AddComponent<ServiceProxy>();
            // Data preparation starts only after the proxy has initialised, and OnDataReady then
            // follows from it.
            ServiceProxy.OnInitialized += (sender, args) => ServiceProxy.PrepareData();
            ServiceProxy.OnDataReady += OnDataReady;

            // Kept inactive until the store ids are known, so its Start does not initialise an
            // empty store.
            purchaserObject = new GameObject("Purchaser");
            purchaserObject.transform.SetParent(transform, false);
            purchaserObject.SetActive(false);
            Purchaser = purchaserObject.AddComponent<UnityPurchaseController>();

            // The handler is static, so it only touches the static flags.
            OneSignal.SetLogLevel(Const.PushNotification.LogLevel, Const.PushNotification.VisualLogLevel);
            OneSignal.StartInit(Const.PushNotification.AppID)
                .HandleNotificationReceived(HandleNotificationReceived)
                .InFocusDisplaying(Const.PushNotification.DisplayOption)
                .EndInit();
        }

        private void Start()
        {
            StartCoroutine(RunIntroScreens());
        }

        private void Update()
        {
            // The dialog waits until the intro is over, the data is loaded and no video plays.
            if (newDataReceived && !newDataDialogRequested && IntroFinished && ServiceProxy.IsLoadingReady
                && MenuSwitcher.Instance != null && MenuSwitcher.Instance.CurrentScreen != MenuSwitcher.Screen.VideoPlayer)
            {
                // Set before the coroutine starts, so the next frame's check fails even while the
                // dialog is still delayed.
                newDataDialogRequested = true;
                MenuSwitcher.Instance.StartCoroutine(MenuSwitcher.Instance.ShowNewDataReceivedDialogDelayed());
            }
        }

        private void OnDestroy()
        {
            if (instance == this && Analytics != null)
            {
                Analytics.StopSession();
            }
        }

        private IEnumerator RunIntroScreens()
        {
            foreach (IntroScreen screen in IntroScreens)
            {
                // Every screen is hidden first, so only the one whose turn it is becomes visible.
                screen.gameObject.SetActive(false);
            }

            foreach (IntroScreen screen in IntroScreens)
            {
                if (screen.DontShowAndSkip)
                {
                    RemoteLog.Log("Information", "Intro screen skipped: " + screen.name);
                    continue;
                }

                screen.ShowInternal();
                // Waits until the screen calls ScreenIsReady. ShowInternal clears IsReady first,
                // so an earlier ready state does not count.
                yield return new WaitUntil(() => screen.IsReady);

                screen.HideInternal();
                // An overridden HideInternal may fade out before deactivating, so this waits for
                // that. The null check ends the wait if the screen was destroyed.
                yield return new WaitWhile(() => screen != null && screen.gameObject.activeSelf);
            }

            IntroFinished = true;
            RemoteLog.Log("Information", "Intro finished.");
        }

        /// <summary>
        /// Hands the store ids of the loaded videos (non-consumable) and tickets (consumable) to
        /// the purchaser and initialises it; later loads only add new ids.
        /// </summary>
        private void OnDataReady(object sender, EventArgs args)
        {
            var products = new HashSet<ProductDefinition>();
            // Shared by both loops, so an id already used by a video is not added again as a
            // consumable ticket.
            var ids = new HashSet<string>();

            foreach (var product in ServiceProxy.AllAvailableProducts ?? new List<global::Services.VO.ProductVO>())
            {
                string id = DataVOUtils.GetStoreIdentifierFromProduct(product);
                if (!string.IsNullOrEmpty(id) && ids.Add(id))
                    products.Add(new ProductDefinition(id, ProductType.NonConsumable));
            }
            foreach (var ticket in ServiceProxy.AvailableTickets ?? new List<global::Services.VO.TicketVO>())
            {
                string id = DataVOUtils.GetStoreIdentifierFromTicket(ticket);
                if (!string.IsNullOrEmpty(id) && ids.Add(id))
                    products.Add(new ProductDefinition(id, ProductType.Consumable));
            }

            RemoteLog.Log("IAP", "Data ready with " + products.Count + " store products.");

            // First load: the object is activated with StartProducts set, and its own startup uses
            // them. Active but not initialised: the full set is tried again. Initialised: only new
            // ids are fetched. For example, with A and B known and A, B, C loaded, only C is
            // fetched.
            if (!purchaserObject.activeSelf)
            {
                Purchaser.StartProducts = products;
                purchaserObject.SetActive(true);
            }
            else if (!Purchaser.IsInitialized())
            {
                Purchaser.StartProducts = products;
                Purchaser.InitializePurchasing();
            }
            else
            {
                products.RemoveWhere(definition => Purchaser.ProductList.ContainsKey(definition.id));
                if (products.Count > 0)
                    Purchaser.FetchAdditionalProducts(products);
            }
        }

        private static void HandleNotificationReceived(OSNotification notification)
        {
            object type;
            // Each level is checked for null. Convert.ToString lets a non-string type value still
            // be compared as text.
            if (notification != null && notification.payload != null && notification.payload.additionalData != null
                && notification.payload.additionalData.TryGetValue("type", out type) && Convert.ToString(type) == NewContentPushType)
            {
                RemoteLog.Log("Information", "New content push received.");
                newDataReceived = true;
            }
        }
    }
}
