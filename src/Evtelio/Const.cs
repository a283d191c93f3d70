using System;
using UnityEngine;
using Services.Requests;

namespace Evtelio{
    /// <summary>
    /// Const class is the central place where all dynamic values of the app is saved.
    /// </summary>
    public static class Const {

        /// <summary>
        /// Holds the suffix text shown in the single download information dialogs
        /// </summary>
        public const string DownloadSizeUnitText = " MB";

        /// <summary>
        /// Holds all mockup data file names which are used for the offline environment in case the backend is not available.
        /// </summary>
        public static class Mockup{
            /// <summary>
            /// Folder name under which all offline sample files below are looked up; renaming it
            /// requires moving the files as well.
            /// </summary>
            public const string MockupDataRootFolder = "MockupData";
            public const string AllCategoriesMockupDataFile = "Categories.json";
            public const string AllParksMockupDataFile = "Parks.json";
            public const string AllProductsMockupDataFile = "Products.json";
            public const string AllCoastersMockupDataFile = "Coasters.json";
            public const string AllTicketsMockupDataFile = "Tickets.json";
            public const string AllRatingsMockupDataFile = "Ratings.json";

            /// <summary>
            /// The "_full" files hold a single detailed entry, while the files above hold the
            /// complete lists.
            /// </summary>
            public const string ProductMockupDataFile = "Product_full.json";
            public const string CategoryMockupDataFile = "Category_full.json";
            public const string ParkMockupDataFile = "Park_full.json";
            public const string CoastersMockupDataFile = "Coaster_full.json";
            public const string TicketssMockupDataFile = "Ticket_full.json";
            public const string RatingMockupDataFile = "Rating_full.json";

            public const string UpdateStatus = "UpdateStatus.json";

            /// <summary>
            /// Lower and upper bound, in seconds, of the artificial delay that mimics backend
            /// latency; keep From at or below To.
            /// </summary>
            public static readonly float MockupDelayFrom = 0.5F;
            public static readonly float MockupDelayTo = 2.5F;
        }

        /// <summary>
        /// Contains string and algorythm for QR and numeric voucher codes and uses an own image gallery album.
        /// </summary>
        public static class Voucher {
            /// <summary>
            /// Modulus used by the voucher code check, so changing it makes codes made under the
            /// old value fail.
            /// </summary>
            public const int ModuloFactor = 13;
            /// <summary>
            /// Pixel edge length of the square QR texture for the large view;
            /// SmallQRCodeTextureSize serves the list view.
            /// </summary>
            public const int LargeQRCodeTextureSize = 1024;
            public const int SmallQRCodeTextureSize = 128;
            public const string TicketAlbumName = "EvtelioTickets";
            /// <summary>
            /// 25 weights used by the voucher code algorithm together with ModuloFactor. Their
            /// order and count are part of the code format and must match the side that issues the
            /// codes.
            /// </summary>
            public static readonly int[] Quantifier = {1, 4, 5, 6, 7, 3, 9, 7, 4, 2, 4, 6, 3, 8, 7, 1, 7, 8, 3, 5, 4, 5, 5, 3, 4};
        }

        /// <summary>
        /// Contains values which are used for app environment identification (Version Number, App Store links, Link to support team, intro settings, ...)
        /// </summary>
        public static class App {
            public const string EvtelioFeedbackEmail = "support@app.example";
            public const string AppStoreLinkOculus = "https://www.oculus.com/experiences/gear-vr/YOUR_OCULUS_APP_ID/";
            public const string AppStoreLinkGooglePlay = "https://play.google.com/store/apps/details?id=com.example.app";
            public const string AppStoreLinkiTunesStore = "https://itunes.apple.com/de/app/example-app/idYOUR_ITUNES_APP_ID";
            public const float IntroDialogFadeTime = 0.25F;
            /// <summary>
            /// Ticket counts above this value are shown through MaxVoucherTicketValueTemplate, e.g.
            /// 120 is shown as "99+".
            /// </summary>
            public const int MaxVoucherTicketValueShown = 99;
            public const string MaxVoucherTicketValueTemplate = "{0}+";
            /// <summary>
            /// Fraction of the video that must have been played for the end to count, e.g. 0.8 of a
            /// 100 s ride means 80 s.
            /// </summary>
            public const float DurationForQualifiedVideoEnd = 0.8F;
            public const float FunTextDuration = 3.00F;

            /// <summary>
            /// Compile-time constant, so code branching on it is fixed at build time.
            /// </summary>
            public const bool IsProduction = true; 
        }

        /// <summary>
        /// Contains values which are needed to Cache the images and the videos which are already downloaded and can be used from the hardrive
        /// </summary>
        public static class Cache {
            public const string RegistryFileExtension = ".ar";
            public const string ImgFileExtension = ".png";
            /// <summary>
            /// Android and iOS store cached movies under different extensions, so cache lookups
            /// must use the one for the running platform.
            /// </summary>
            public const string MovFileExtensionAndroid = ".dat";
            public const string MovFileExtensionIOS = ".mp4";
            public const bool PrettyPrintedData = true; //Pritty printed cache files are more human readable but produce bigger file sizes...
            public const string ImgCacheFolderName = "ImageCache";
            /// <summary>
            /// Registry of cached images, named with RegistryFileExtension.
            /// </summary>
            public const string ImgCacheFileName = "ImageCache.ar";
            public const string MovCacheFolderName = "MovieCache";

            /// <summary>
            /// File names below live in this folder and share the ".ar" registry extension.
            /// Renaming one orphans data already cached on devices.
            /// </summary>
            public const string LocalDataFolder = "TempData";
            public const string CategoriesFilename = "categories.ar";
            public const string CoasterProductsFilename = "videos.ar";
            public const string EventProductsFilename = "events.ar";
            public const string ParksFilename = "parks.ar";
            public const string CoastersFilename = "coasters.ar";
            public const string TicketsFilename = "tickets.ar";
            public const string VoucherFilename = "voucher.ar";
            public const string VoucherGalleryIdsFilename = "voucherGalleryIds.ar";
            public const string BonusContentFilename = "bonusContent.ar";
            public const string PurchasedItemsFilename = "purchasedItems.ar";
        }

        /// <summary>
        /// Contains logging strings and data for app start logging.
        /// </summary>
        public static class Debugging
        {
            /// <summary>
            /// Remote log categories; changing a string splits existing log filtering for that
            /// category.
            /// </summary>
            public const string DefaultRemoteLogRoomIdentifier = "Evtelio";
            public const string RemoteLogCategoryInfo = "Information";
            public const string RemoteLogCategoryDebug = "Debug";
            public const string RemoteLogCategoryPurchase = "IAP";
            public const string RemoteLogCategoryBackend = "Service";
            public const string RemoteLogVideoQuality = "VideoQuality";
            public const string RemoteLogLoca = "Localization";
            public const string RemoteLogVideoDetailScreen = "VideoDetail";
            public const string RemoteLogVoucherDetailScreen = "VoucherDetail";
            public const string RemoteLogLoadAssets = "LoadAssets";
            public const string RemoteLogDeviceConfig = "DeviceConfig";
        }

        /// <summary>
        /// Contains some keys needed for the in app purchases to work (Oculus App Id, Google Play public key)
        /// </summary>
        public static class InAppPurchase
        {
            public const string GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            public const string OculusAppId = "YOUR_OCULUS_APP_ID";
        }


        /// <summary>
        /// Contains our internal error codes, which are used to quickly debug problems.
        /// </summary>
        public static class InternalErrorCode
        {
            public const int InAppPurchase_NotInitialized = 9000;
            public const int InAppPurchase_ProductNotMatching = 9001;

            /// <summary>
            /// Unity purchasing errors are mapped to codes from this value upward, kept apart from
            /// the fixed codes above.
            /// </summary>
            public const int InAppPurchase_UnityErrorStart = 9010;
        }

        /// <summary>
        /// Contains OneSignal push notifications registrations (App Ids, visual logging)
        /// </summary>
        public static class PushNotification
        {
            public const string AppID = "YOUR_ONESIGNAL_APP_ID";
            public const OneSignal.OSInFocusDisplayOption DisplayOption = OneSignal.OSInFocusDisplayOption.Notification;
            public const OneSignal.LOG_LEVEL LogLevel = OneSignal.LOG_LEVEL.VERBOSE;
            /// <summary>
            /// Visual logging stays off while console logging is verbose.
            /// </summary>
            public const OneSignal.LOG_LEVEL VisualLogLevel = OneSignal.LOG_LEVEL.NONE; 
        }

        /// <summary>
        /// Contains request flags (Timeouts, which environment is used to fetch data, API key keywords, ...).
        /// </summary>
        public static class Requests {
            /// <summary>
            /// Selects between ProductionUrl and StageUrl when no other target is given.
            /// </summary>
            public const TargetEnvironment DefaultTarget = TargetEnvironment.Production;
            public static readonly string ProductionUrl = Environment.GetEnvironmentVariable("EVTELIO_BACKEND_URL") ?? "https://backend.app.example";
            public const string StageUrl = "http://stage.app.example";
            public const string ApiKeyKeyword = "apikey";
            /// <summary>
            /// Seconds to wait for an asset to appear in the cache; MaxAssetLogingIterations caps
            /// how often such waits are logged.
            /// </summary>
            public const float AssetCacheWaitTime = 5F;
            public const int MaxAssetLogingIterations = 5;
        }

    }

}
