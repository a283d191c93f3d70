/*
 * Keeps the app's categories, parks, coasters, tickets and products on the device, decides when to
 * refresh them from the backend, and caches every listed image before reporting that data is
 * ready. Start builds the version string and the child ApiClient, and PrepareData must follow it.
 * PrepareData reads the local JSON files, then either forces a full reload after an app version
 * change or asks the backend for per-block timestamps. Each Load method sets its IsRequesting
 * flag, stores and saves the response, and feeds image URLs into a queue that processQueue and
 * waitForNextRequest drain one URL at a time. FixedUpdate polls the image cache and clears each
 * flag once all of its images are cached. It retries after image errors up to a limit, and finally
 * records the version and raises OnDataReady.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Calladex;

using Services;
using Services.VO;
using Services.Models;
using Services.Response;
using Services.Requests;

using Evtelio.Utils;
using Evtelio.Services.Requests;


namespace Evtelio.Services
{
	public class ServiceProxy : MonoBehaviour
	{
		/// <summary>
		/// Image URLs waiting to be fetched; filled by the Load methods and requestAssetImg, and
		/// drained one entry at a time by processQueue.
		/// </summary>
		private Queue<string> imgRequestQueue = new Queue<string>();
		/// <summary>
		/// Build version as major.minor.build, set in Start; needDataReload compares it with the
		/// stored lastAppVersion preference to force a reload after an update.
		/// </summary>
		private string currVersion = string.Empty;

		/// <summary>
		/// Set by CheckImgLoading when any fetched image is invalid; FixedUpdate consumes it by
		/// scheduling a full retry.
		/// </summary>
		private bool imgRequestErrorOccured = false;
		/// <summary>
		/// Counts retries caused by image errors; once it reaches
		/// Const.Requests.MaxAssetLogingIterations, FixedUpdate stops doing anything.
		/// </summary>
		private int curRequestItterations = 0;
        /// <summary>
        /// True while one image request is in flight. It is set in processQueue and cleared only by
        /// waitForNextRequest, so extra processQueue calls from the loaders do nothing until the
        /// current image finishes.
        /// </summary>
        private bool mutex = false;

       #region Events
        public EventHandler OnInitialized;
        public EventHandler OnDataReady;
        public EventHandler OnCategoriesLoaded;
		public EventHandler OnParksLoaded;
		public EventHandler OnCoastersLoaded;
		public EventHandler OnTicketsLoaded;
		public EventHandler OnErrorOccured;
        /// <summary>
        /// Raised on the retry that makes curRequestItterations equal the maximum, if a handler is
        /// attached.
        /// </summary>
        public EventHandler OnRequestItterationsExhausted;
       #endregion Events
        
        #region Properties
        /// <summary>
        /// Requests are started through this client, which Start creates, so the loading methods
        /// need Start to have run first.
        /// </summary>
        public global::Services.ApiClient Client
        {
            get;
            private set;
        }

        public string LocalDataPath
        {
            get
            {
                // Folder under the persistent data path that holds the six .ar JSON files read in
                // PrepareData and written by the loaders.
                return Filesystem.Combine(Filesystem.PersistentPath, "TempData");
            }

        }

        /// <summary>
        /// Each SavedTime is MinValue when its block has no local file, so any backend timestamp
        /// compares as newer in PrepareData.
        /// </summary>
        public DateTime CategoriesSavedTime { get; private set; }
        /// <summary>
        /// Null means the block has not been loaded, which differs from an empty list: FixedUpdate
        /// and IsLoadingReady wait on null, while CategoriesAvailable is false for both.
        /// </summary>
        public List<CategoryVO> AvailableCategories { get; private set; }
        public bool CategoriesAvailable
        {
            get
            {
                return AvailableCategories != null && AvailableCategories.Count > 0;
            }
        }
        /// <summary>
        /// Set just before the categories request starts and cleared by FixedUpdate only after
        /// every category image is in ImageCache; a failed request leaves it set.
        /// </summary>
        public bool IsRequestingCategories { get; private set; }

        public DateTime ParksSavedTime { get; private set; }
        public List<ParkVO> AvailableParks { get; private set; }
        public bool ParksAvailable
        {
            get
            {
                return AvailableParks != null && AvailableParks.Count > 0;
            }
        }
        public bool IsRequestingParks { get; private set; }

        public DateTime CoasterSavedTime { get; private set; }
		public List<CoasterVO> AvailableCoasters { get; private set; }
        public bool CoastersAvailable
        {
            get
            {
				return AvailableCoasters != null && AvailableCoasters.Count > 0;
            }
        }
        public bool IsRequestingCoasters { get; private set; }

        public DateTime TicketSavedTime { get; private set; }
		public List<TicketVO> AvailableTickets { get; private set; }
        public bool TicketsAvailable
        {
            get
            {
				return AvailableTickets != null && AvailableTickets.Count > 0;
            }
        }
        public bool IsRequestingTickets { get; private set; }

        /// <summary>
        /// Shared by the coaster and event product files; the events file, read second, decides its
        /// final value.
        /// </summary>
        public DateTime ProductSaveTime { get; private set; }
        public List<ProductVO> AvailableCoasterProducts { get; private set; }
        public List<ProductVO> AvailableEventProducts { get; private set; }
        public bool ProductsAvailable
        {
            get
            {
                return AllAvailableProducts != null && AllAvailableProducts.Count > 0;
            }
        }
        public bool IsRequestingProducts { get; private set; }
        /// <summary>
        /// With both lists present, each call builds a new concatenated list (3 coaster plus 2
        /// event products give 5 entries). With one list present, that stored list itself is
        /// returned, and with neither it is null.
        /// </summary>
        public List<ProductVO> AllAvailableProducts
        {
            get
            {
				if (AvailableCoasterProducts != null && AvailableEventProducts != null)
				{
					return AvailableCoasterProducts.Concat (AvailableEventProducts).ToList ();
				}
				else if (AvailableCoasterProducts != null)
				{
					return AvailableCoasterProducts;
				}
				else if (AvailableEventProducts != null)
				{
					return AvailableEventProducts;
				}

				return null;
            }
        }

        /// <summary>
        /// True only when no block is waiting on its images and every list is non-null. Event
        /// products are not part of the test, so an absent events file does not hold it back.
        /// </summary>
        public bool IsLoadingReady 
        {
            get {
                return  !IsRequestingCategories && AvailableCategories != null &&
                        !IsRequestingParks && AvailableParks != null && 
					    !IsRequestingCoasters  && AvailableCoasters != null && 
                        !IsRequestingTickets && AvailableTickets != null && 
                        !IsRequestingProducts && AvailableCoasterProducts != null;
            }
        }

        /// <summary>
        /// The preference is written only at the end of FixedUpdate, after all images are cached,
        /// so an interrupted first load after an update forces another full reload on the next run.
        /// </summary>
        public bool needDataReload()
        {
            var lastAppVersion = PlayerPrefs.GetString("lastAppVersion", "0.0.0");
            if (lastAppVersion != currVersion)
                return true;

            return false;
        }
       #endregion Properties

        #region Unity methods
        /// <summary>
        /// Unity creates the component through AddComponent, which runs this constructor; it sets
        /// the same values the members would have by default.
        /// </summary>
        private ServiceProxy() {
			AvailableCategories = null;
			AvailableParks = null;
			AvailableCoasters = null;
			AvailableTickets = null;
			AvailableCoasterProducts = null;
			AvailableEventProducts = null;
			
			IsRequestingCategories = false;
			IsRequestingParks = false;
            IsRequestingCoasters = false;
            IsRequestingTickets = false;
            IsRequestingProducts = false;

			CategoriesSavedTime = DateTime.MinValue;
			ParksSavedTime = DateTime.MinValue;
			CoasterSavedTime = DateTime.MinValue;
			TicketSavedTime = DateTime.MinValue;
			ProductSaveTime = DateTime.MinValue;
		}

        protected void Start()
        {
            // currVersion must be set before PrepareData, because needDataReload compares it with
            // the stored version.
            var appVersion = UBS.BuildVersion.Load();
            currVersion = string.Format("{0}.{1}.{2}", appVersion.major, appVersion.minor, appVersion.build);

            // The client lives on a child GameObject, so it is destroyed together with this one.
            Client = this.CreateGameObjectWithComponent<global::Services.ApiClient>("ApiClient");
            Client.Inject(null);

            if (OnInitialized != null)
                OnInitialized(this, new EventArgs());
        }

        protected void OnEnable()
        {

        }

        protected void FixedUpdate()
        {
            // Nothing runs once retries are exhausted or every block is loaded and cached. The
            // second condition also means the tail below runs only on the frame the last
            // IsRequesting flag clears.
            if (curRequestItterations >= Const.Requests.MaxAssetLogingIterations || IsLoadingReady)
                return;

            if (imgRequestErrorOccured)
            {
                // The refill waits for AssetCacheWaitTime, but the queue is cleared right away
                // below. No further queued URL is fetched until the timer fires and queues the
                // whole set again.
                StartCoroutine(Timer.Start(Const.Requests.AssetCacheWaitTime, () =>
                {
                    requestAssetImg();
                    processQueue();
                }));
                imgRequestQueue.Clear();             
                imgRequestErrorOccured = false;
                // Example with a maximum of 3: the third error makes the count 3 and raises
                // OnRequestItterationsExhausted. From the next frame the top check returns, though
                // the refill scheduled on that frame still runs.
                curRequestItterations += 1;

                RemoteLog.Log("LoadAssets", "Asset cache has get an error. Retry asset image caching. Itteration: " + curRequestItterations);
                if (curRequestItterations == Const.Requests.MaxAssetLogingIterations && OnRequestItterationsExhausted != null)
                {
                    RemoteLog.Log("LoadAssets", "All request itteretions (" + curRequestItterations + ") exhausted. Aboard requests!");
                    OnRequestItterationsExhausted(this, new EventArgs());
                }
                return;
            }

            // A block whose list has not come yet (a fresh install, or a request still pending)
            // keeps the load waiting.
            if (AvailableCategories == null || AvailableParks == null || AvailableCoasters == null ||
                AvailableTickets == null || AvailableCoasterProducts == null)
                return;

            // Blocks are checked in a fixed order and the first missing image ends the frame. A
            // later block's flag can therefore clear only after all earlier requesting blocks are
            // done, and a cleared flag skips its block on later frames.
            if (IsRequestingCategories && AvailableCategories != null)
            {
                foreach (var category in AvailableCategories)
                {
                    if (!ImageCache.Instance.ContainsUrl(category.ImageUrl))
                    {
                        return;
                    }
                }

                RemoteLog.Log("LoadAssets", "All CATEGORY image assets complete cached.");
                IsRequestingCategories = false;
            }

			if (IsRequestingParks && AvailableParks != null)
			{
				foreach (var park in AvailableParks)
				{
					if (!ImageCache.Instance.ContainsUrl(park.LogoUrl))
					{
						return;
					}
				}

				RemoteLog.Log("LoadAssets", "All PARK image assets complete cached.");
				IsRequestingParks = false;
			}

			if (IsRequestingCoasters && AvailableCoasters != null)
            {
				foreach (var coaster in AvailableCoasters)
                {
					if (!ImageCache.Instance.ContainsUrl(coaster.ImageUrl))
                    {
                        return;
                    }
                }

				RemoteLog.Log("LoadAssets", "All COSTER image assets complete cached.");
                IsRequestingCoasters = false;
            }

            if (IsRequestingTickets && AvailableTickets != null)
            {
				foreach (var ticket in AvailableTickets)
                {
					// A ticket counts as cached only when its overview, selection and ticket
					// images are all present.
					if (!ImageCache.Instance.ContainsUrl(ticket.Images.Overview) ||
						!ImageCache.Instance.ContainsUrl(ticket.Images.Selection) ||
						!ImageCache.Instance.ContainsUrl(ticket.Images.Ticket))
                    {
                        return;
                    }
                }

				RemoteLog.Log("LoadAssets", "All TICKETS image assets complete cached.");
                IsRequestingTickets = false;
            }

            if (IsRequestingProducts && AllAvailableProducts != null)
            {
                foreach (var product in AllAvailableProducts)
                {
					// Unpublished products are never queued for download, so they are left out of
					// the check as well.
					if (product.State != ProductVO.ProductState.Published)
						continue;

                    if (!ImageCache.Instance.ContainsUrl(product.Images.Overview) || 
						!ImageCache.Instance.ContainsUrl(product.Images.Selection))
                    {
                        return;
                    }
                }

				RemoteLog.Log("LoadAssets", "All PRODUCTS image assets complete cached.");
                IsRequestingProducts = false;
            }

			// Reached only when every requesting block has all its images cached; recording the
			// version here marks the update as fully loaded for needDataReload.
			Resources.UnloadUnusedAssets ();
			PlayerPrefs.SetString("lastAppVersion", currVersion);
			PlayerPrefs.Save();

            if(OnDataReady != null)
                OnDataReady(this, new EventArgs());
        }

        /// <summary>
        /// This only refills the queue in the same order the loaders use. Inactive products are
        /// again left out, matching what FixedUpdate checks; a block that failed to load adds nothing.
        /// </summary>
        protected void requestAssetImg()
        {
            foreach (var category in AvailableCategories ?? new List<CategoryVO>())
            {
                imgRequestQueue.Enqueue(category.ImageUrl);
            }

			foreach (var park in AvailableParks ?? new List<ParkVO>())
			{
				imgRequestQueue.Enqueue(park.LogoUrl);
			}

            foreach (var coaster in AvailableCoasters ?? new List<CoasterVO>())
            {
                imgRequestQueue.Enqueue(coaster.ImageUrl);
            }

            foreach (var ticket in AvailableTickets ?? new List<TicketVO>())
            {
                imgRequestQueue.Enqueue(ticket.Images.Overview);
                imgRequestQueue.Enqueue(ticket.Images.Selection);
                imgRequestQueue.Enqueue(ticket.Images.Ticket);
            }

            foreach (var product in AllAvailableProducts ?? new List<ProductVO>())
            {
                if (product.State != ProductVO.ProductState.Published)
                    continue;

                imgRequestQueue.Enqueue(product.Images.Overview);
                imgRequestQueue.Enqueue(product.Images.Selection);
            }
		}
		#endregion Unity methods


		/// <summary>
		/// Starts at most one image download; CheckImgLoading and waitForNextRequest then start the
		/// next one 0.2 seconds after each result.
		/// </summary>
		void processQueue()
        {
            if (imgRequestQueue.Count > 0 && !mutex)
            {
                mutex = true;
                var imgUrl = imgRequestQueue.Dequeue();

                // CheckImgLoading is the callback, and mutex stays set until it has run and its
                // delay has passed.
                ImageLoader.GetImage(imgUrl, CheckImgLoading);
            }
        }

        #region Public methods
        /// <summary>
        /// Call after Start. Each block is read on its own, so one missing or unreadable file nulls
        /// only that block and leaves the rest loaded.
        /// </summary>
        public void PrepareData()
        {
			try 
            {
                if (Filesystem.FileExists(LocalDataPath, "categories.ar"))
                {
					var local = Filesystem.LoadJson<LocalCategoriesVO>(LocalDataPath, "categories.ar");
                    AvailableCategories = local.Categories;
                    CategoriesSavedTime = local.SavedAt;
                }
                else
                {
                    AvailableCategories = null;
                    CategoriesSavedTime = DateTime.MinValue;
                }
            }
            catch
            {
                AvailableCategories = null;
                CategoriesSavedTime = DateTime.MinValue;
            }

            try
            {
                if (Filesystem.FileExists(LocalDataPath, "parks.ar"))
                {
					var local = Filesystem.LoadJson<LocalParksVO>(LocalDataPath, "parks.ar");
					AvailableParks = local.Parks;
					ParksSavedTime = local.SavedAt;
                }
                else
                {
					AvailableParks = null;
					ParksSavedTime = DateTime.MinValue;
                }
			}
			catch
			{
				AvailableParks = null;
				ParksSavedTime = DateTime.MinValue;
			}

			try
			{
                if (Filesystem.FileExists(LocalDataPath, "coasters.ar"))
                {
					var local = Filesystem.LoadJson<LocalCoastersVO>(LocalDataPath, "coasters.ar");
					AvailableCoasters = local.Coasters;
					CoasterSavedTime = local.SavedAt;
                }
                else
                {
					AvailableCoasters = null;
					CoasterSavedTime = DateTime.MinValue;
                }
			}
			catch
			{
				AvailableCoasters = null;
                CoasterSavedTime = DateTime.MinValue;
            }

            try
            {
                if (Filesystem.FileExists(LocalDataPath, "tickets.ar"))
                {
					var local = Filesystem.LoadJson<LocalTicketsVO>(LocalDataPath, "tickets.ar");
					AvailableTickets = local.Tickets;
					TicketSavedTime = local.SavedAt;
                }
                else
                {
                    AvailableTickets = null;
                    TicketSavedTime = DateTime.MinValue;
                }
            }
            catch
            {
                AvailableTickets = null;
                TicketSavedTime = DateTime.MinValue;
            }

            try
            {
                // Coaster products are stored in videos.ar; a read failure nulls the list but
                // leaves ProductSaveTime as it was.
                if (Filesystem.FileExists(LocalDataPath, "videos.ar"))
                {
					var local = Filesystem.LoadJson<LocalProductsVO>(LocalDataPath, "videos.ar");
					AvailableCoasterProducts = local.Products;
					ProductSaveTime = local.SavedAt;
                }
                else
                {
					AvailableCoasterProducts = null;
                    ProductSaveTime = DateTime.MinValue;
                }
            }
            catch
            {
				AvailableCoasterProducts = null;
            }

            try
            {
                // This overwrites ProductSaveTime from the videos file, and a missing events file
                // resets it to MinValue even when videos.ar was read, so any backend product time
                // then triggers a reload.
                if (Filesystem.FileExists(LocalDataPath, "events.ar"))
                {
					var local = Filesystem.LoadJson<LocalProductsVO>(LocalDataPath, "events.ar");
					AvailableEventProducts = local.Products;
					ProductSaveTime = local.SavedAt;
                }
                else
                {
					AvailableEventProducts = null;
                    ProductSaveTime = DateTime.MinValue;
                }
            }
            catch
            {
				AvailableEventProducts = null;
            }

          // After an app version change, the freshly read files are replaced by a full fetch,
          // without asking the backend for update status.
          if(needDataReload())
          {
            RemoteLog.Log("LoadAssets", "App update detected! Force data reload.");
            ReloadAllDataBlocksFromBackend();
            return;
          }

			// Runs asynchronously; PrepareData returns before any of these branches executes.
			SendUpdateStatusRequest( result => {
				if (result != null)
				{
					// A positive difference means the backend changed that block after the local
					// save. For example, a local save at 10:00 and a backend time of 10:05 give
					// 300 seconds, and all five blocks are reloaded, not just the changed one.
					if ((result.Category - CategoriesSavedTime).TotalSeconds > 0 
                         || (result.Park - ParksSavedTime).TotalSeconds > 0
						 || (result.Coaster - CoasterSavedTime).TotalSeconds > 0 
						 || (result.Ticket - TicketSavedTime).TotalSeconds > 0 
						 ||  (result.Video - ProductSaveTime).TotalSeconds > 0)
					{
						ReloadAllDataBlocksFromBackend();
					}
					else
					{
						RemoteLog.Log("LoadAssets", "Local data are up to date, load ratings.");
						// With current data only ratings are fetched, and updateRatings raises
						// OnDataReady itself without going through the image check in FixedUpdate.
						updateRatings ();
					}
				}
				// A null status keeps the local data: ready when every block is there, else an error.
				else if (IsLoadingReady && OnDataReady != null)
					OnDataReady(this, new EventArgs());
				else if (!IsLoadingReady && OnErrorOccured != null)
					OnErrorOccured(this, new EventArgs());
			});
		}

		/// <summary>
		/// Starts five independent requests, so the image queue fills in whatever order the
		/// responses arrive. Each call sets its IsRequesting flag, so FixedUpdate waits for all of
		/// them.
		/// </summary>
		public void ReloadAllDataBlocksFromBackend()
		{
			RemoteLog.Log("LoadAssets", "Missing or old data, load new dataset from server.");      
			LoadCategories();
			LoadCoasters();
			LoadTickets();
			LoadProducts();
			LoadParks();
		}

		/// <summary>
		/// The callback receives the status model, or null when the response or its model is null;
		/// a null callback is not called.
		/// </summary>
		public void SendUpdateStatusRequest(Action<UpdateStatusVO> responseCallback)
		{
			UpdateStatusGetRequest request = new UpdateStatusGetRequest (TargetEnvironment.Production);

			request.OnRequestFinishedHandler += delegate (HydrateResponse<GenericHydrateModel<UpdateStatusVO>> response) {
				if (response != null && response.Model != null)
				{
					if (responseCallback != null)
					{
						responseCallback (response.Model.Response);
					}
				}
				else
				{
					if (responseCallback != null)
					{
						responseCallback (null);
					}
				}
			};

			Client.StartRequest(request);
		}

		/// <summary>
		/// Creates the target folder under the persistent path when it is missing, then writes the
		/// data as JSON.
		/// </summary>
		public static void SaveDataToUserStorage<T>(T data, string path, string filename)
        {
            var dataPath = Filesystem.Combine(Filesystem.PersistentPath, path);

            if (!Filesystem.DirectoryExists(dataPath))
            {
                Filesystem.CreateDirectory(dataPath, true);
            }

            Filesystem.SaveJson<T>(ref data, dataPath, filename, true, true);
        }

        protected void LoadCategories()
        {
			CategoriesGetRequest request = new CategoriesGetRequest(TargetEnvironment.Production);

            request.OnRequestFinishedHandler += delegate(HydrateResponse<GenericHydrateModel<List<CategoryVO>>> response)
            {
                // On failure the previous list stays as it was and only OnErrorOccured is raised.
                if (response != null && response.Model != null)
                {
                    AvailableCategories = response.Model.Response;
                    var local = LocalCategoriesVO.FromCategories(AvailableCategories);
                    SaveDataToUserStorage<LocalCategoriesVO>(local, LocalDataPath, "categories.ar");
					CategoriesSavedTime = System.DateTime.UtcNow;
                    foreach (var category in AvailableCategories)
                    {
                        imgRequestQueue.Enqueue(category.ImageUrl);
                    }
                    // Starts downloading unless another image is already in flight, in which case
                    // the running chain reaches these URLs in turn.
                    processQueue();
					RemoteLog.Log("LoadAssets", "Get " + AvailableCategories.Count + " CATEGORIES from Backend.");
                    if(OnCategoriesLoaded != null)
                        OnCategoriesLoaded(this, new EventArgs());
                }
                else
                {
                    if(OnErrorOccured != null)
                        OnErrorOccured(this, new EventArgs());
                }
            };
            // The flag is set before the request starts, so FixedUpdate treats the block as
            // requesting even before the response arrives.
            IsRequestingCategories = true;
			Client.StartRequest(request);
        }

		protected void LoadParks()
		{
			ParksGetRequest request = new ParksGetRequest(TargetEnvironment.Production){
				Limit = 100,
			};

			request.OnRequestFinishedHandler += delegate(HydrateResponse<GenericHydrateModel<ParksVO>> response)
			{
				if (response != null && response.Model != null)
				{
					AvailableParks = response.Model.Response.Parks;
					var local = LocalParksVO.FromParks(AvailableParks);
					SaveDataToUserStorage<LocalParksVO>(local, LocalDataPath, "parks.ar");
					ParksSavedTime = System.DateTime.UtcNow;
					foreach (var park in AvailableParks)
					{
						imgRequestQueue.Enqueue(park.LogoUrl);
					}
					processQueue();
					RemoteLog.Log("LoadAssets", "Get " + AvailableParks.Count + " PARKS from Backend.");
					if(OnParksLoaded != null)
						OnParksLoaded(this, new EventArgs());
				}
				else
				{
					if(OnErrorOccured != null)
						OnErrorOccured(this, new EventArgs());
				}
			};
			IsRequestingParks = true;
			Client.StartRequest(request);
		}

		protected void LoadCoasters()
        {
			CoastersGetRequest request = new CoastersGetRequest(TargetEnvironment.Production){
				Limit = 100,
			};

			request.OnRequestFinishedHandler += delegate(HydrateResponse<GenericHydrateModel<CoastersVO>> response)
            {
                if (response != null && response.Model != null)
                {
					AvailableCoasters = response.Model.Response.Coasters;
					var local = LocalCoastersVO.FromCoasters(AvailableCoasters);
					SaveDataToUserStorage<LocalCoastersVO>(local, LocalDataPath, "coasters.ar");
					CoasterSavedTime = System.DateTime.UtcNow;
					foreach (var coaster in AvailableCoasters)
                    {
						imgRequestQueue.Enqueue(coaster.ImageUrl);
                    }
                    processQueue();
					RemoteLog.Log("LoadAssets", "Get " + AvailableCoasters.Count + " COSTER from Backend.");
                    if(OnCoastersLoaded != null)
                        OnCoastersLoaded(this, new EventArgs());
                }
                else
                {
                    if(OnErrorOccured != null)
                        OnErrorOccured(this, new EventArgs());
                }
            };
            IsRequestingCoasters = true;
			Client.StartRequest(request);
        }

		protected void LoadTickets()
        {
			TicketsGetRequest request = new TicketsGetRequest(TargetEnvironment.Production){
				Limit = 100
			};

			request.OnRequestFinishedHandler += delegate(HydrateResponse<GenericHydrateModel<TicketsVO>> response)
            {
                if (response != null && response.Model != null)
                {
					AvailableTickets = response.Model.Response.Tickets;
					var local = LocalTicketsVO.FromTickets(AvailableTickets);
					SaveDataToUserStorage<LocalTicketsVO>(local, LocalDataPath, "tickets.ar");
					TicketSavedTime = System.DateTime.UtcNow;
					foreach (var ticket in AvailableTickets)
                    {
						imgRequestQueue.Enqueue(ticket.Images.Overview);
						imgRequestQueue.Enqueue(ticket.Images.Selection);
						imgRequestQueue.Enqueue(ticket.Images.Ticket);
                    }
                    processQueue();
					RemoteLog.Log("LoadAssets", "Get " + AvailableTickets.Count + " TICKETS from Backend.");
                    if(OnTicketsLoaded != null)
                        OnTicketsLoaded(this, new EventArgs());
                }
                else
                {
                    if(OnErrorOccured != null)
                        OnErrorOccured(this, new EventArgs());
                }
            };
            IsRequestingTickets = true;
			Client.StartRequest(request);
        }

        protected void LoadProducts()
        {
			ProductsGetRequest request = new ProductsGetRequest(TargetEnvironment.Production)
            {
                UserId = EvtelioGame.Instance.UniqueUserDiviceId,
                ArchivedVideos = 1,
                Limit = 100
            };

            request.OnRequestFinishedHandler += delegate(HydrateResponse<GenericHydrateModel<ProductsVO>> response)
            {
                // Products also need IsValid on the model, unlike the other blocks.
                if (response != null && response.Model != null && response.Model.IsValid())
                {
					var res = response.Model;

					// Products are split by GroupType into coaster and event lists, each saved to
					// its own file. A product of any other group lands in neither list, though the
					// log below counts it.
					AvailableCoasterProducts = res.Response.Products.Where(o => o.GroupType == ProductGroupType.Coaster).ToList();
					var localCoasterProducts = LocalProductsVO.FromProducts(AvailableCoasterProducts);
					SaveDataToUserStorage<LocalProductsVO>(localCoasterProducts, LocalDataPath, "videos.ar");

                    AvailableEventProducts = res.Response.Products.Where(o => o.GroupType == ProductGroupType.Event).ToList();
					var localEventProducts = LocalProductsVO.FromProducts(AvailableEventProducts);
					SaveDataToUserStorage<LocalProductsVO>(localEventProducts, LocalDataPath, "events.ar");

					foreach (var product in AllAvailableProducts)
                    {
						if (product.State != ProductVO.ProductState.Published)
							continue;
						
						imgRequestQueue.Enqueue(product.Images.Overview);
						imgRequestQueue.Enqueue(product.Images.Selection);
                    }
                    processQueue();
					RemoteLog.Log("LoadAssets", "Get " + res.Response.Products.Count + " PRODUCTS from Backend.");                   
					// Unlike the other blocks, the saved time comes from the stored events record
					// rather than the current clock, and no loaded event is raised for products.
					ProductSaveTime = localEventProducts.SavedAt;
                }
                else
                {
                    if(OnErrorOccured != null)
                        OnErrorOccured(this, new EventArgs());
                }
            };
            IsRequestingProducts = true;

			Client.StartRequest(request);
        }

        private void updateRatings()
        {
            RatingsGetRequest ratingsRequest = new RatingsGetRequest(TargetEnvironment.Production)
            {
                UserId = EvtelioGame.Instance.UniqueUserDiviceId,
                Limit = 100
            };

			ratingsRequest.OnRequestFinishedHandler += delegate(HydrateResponse<GenericHydrateModel<RatingsVO>> response)
            {
                if (response != null && response.Model != null && response.Model.IsValid())
                {
                    foreach (RatingVO rating in response.Model.Response.Ratings)
                    {
                      // When both lists exist, AllAvailableProducts builds a fresh concatenated
                      // list for each rating; the Rating is set on the product object that list
                      // holds.
                      var product = AllAvailableProducts.FirstOrDefault(o => o.Id.Equals(rating.Id));

                        if (product != null)
                            product.Rating = rating;
                    }

					RemoteLog.Log("LoadAssets", "Update "+ response.Model.Response.Ratings.Count + " Raitings from Backend.");
					// Both product files are rewritten so the merged ratings are there on the next
					// PrepareData.
					SaveDataToUserStorage<LocalProductsVO>(LocalProductsVO.FromProducts(AvailableEventProducts), LocalDataPath, "events.ar");
					SaveDataToUserStorage<LocalProductsVO>(LocalProductsVO.FromProducts(AvailableCoasterProducts), LocalDataPath, "videos.ar");


                    if(OnDataReady != null)
                        OnDataReady(this, new EventArgs());
                }
                else
                {
                    if(OnErrorOccured != null)
                        OnErrorOccured(this, new EventArgs());
                }
            };
            // The request goes through the game's shared ServiceProxy instance rather than this
            // component's own Client property.
            EvtelioGame.Instance.ServiceProxy.Client.StartRequest(ratingsRequest);
        }

		void CheckImgLoading(ImageLoaderResult image)
		{
			// An invalid image only raises the flag, and the queue keeps draining until
			// FixedUpdate clears it on its next step.
			if (!image.IsValid())
			{
				imgRequestErrorOccured = true;
			}

            StartCoroutine(this.waitForNextRequest(0.2f));
		}

        /// <summary>
        /// Parents the new object under this one; a null or empty name gives a GameObject created
        /// without a name.
        /// </summary>
        protected T CreateGameObjectWithComponent<T>(string objectName = null) where T : MonoBehaviour
        {
            GameObject go;
            if (!string.IsNullOrEmpty(objectName))
            {
                go = new GameObject(objectName);
            }
            else
            {
                go = new GameObject();
            }

            T component = go.AddComponent<T>();
            component.transform.parent = this.transform;

            return component;
        }
		#endregion Public methods

        /// <summary>
        /// Clears mutex only after the delay, so each download starts at least this long after the
        /// previous result.
        /// </summary>
        IEnumerator waitForNextRequest(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            mutex = false;
            processQueue();
        }
    }
}
