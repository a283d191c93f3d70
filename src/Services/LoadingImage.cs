/*
 * Tracks one image request as a small state machine driven by repeated Update calls. The first
 * call starts loading from a file path, from ImageCache or by download, in that order of
 * preference. Each route finishes in a callback that sets Result and moves State to Completed. A
 * later Update then passes Result to the completion handler and returns true; until then Update
 * returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evtelio.Utils;
using UnityEngine;

namespace Services {
	public class LoadingImage {

        // external
		public string Url { get; set; }
		public int Id { get; set; }
		public string Tag { get; set; } // optional

        // config   
		public int Width { get; set; }
		public int Height { get; set; }
		public bool AllowLocal { get; set; }
		public bool Fullscreen { get; set; }

        // state control
        public string Hash { get; protected set; }
		public ImageLoaderResult Result { get; protected set; }
		public LoadingImageState State { get; protected set; }

		protected Action<ImageLoaderResult> OnCompleted;

		public LoadingImage (string url, ImageLoaderConfig config) {
			this.State = LoadingImageState.Start;
			this.Url = url;
			// The hash is computed once here for cache lookups and matches the key that
			// ImageCache.AddImage derives from the same URL.
			this.Hash = ImageCache.CreateUrlHash(url);
			this.Id = config.Id;
			this.Width = config.Width;
			this.Height = config.Height;
			this.AllowLocal = config.AllowLocal;
			this.Fullscreen = config.Fullscreen;
			this.Result = ImageLoaderResult.Invalid();
			this.OnCompleted = config.OnCompletedHandler;
		}

		public bool IsValid () {
			return !string.IsNullOrEmpty(this.Url);
		}

		public bool Update (Evtelio.Services.ServiceProxy proxy) {

            switch (State) {
                case LoadingImageState.Start: 
            {
                        // Set before any load starts, so later calls skip this case and return
                        // false until a callback completes.
                        State = LoadingImageState.InProgress;

                        // first check if we can find it locally
                        if (Filesystem.FileExists(Url)) {
                            Filesystem.LoadImage(Url, (resultTexture) => {
						        Result = new ImageLoaderResult(resultTexture, Url, true);
						        State = LoadingImageState.Completed;
					        });
				        }
                        // check local / persisted image cache if there is a previously saved version of the image
                        else if (AllowLocal && ImageCache.Instance.Contains(Hash)) {

					        ImageCache.Instance.GetImage(Url, (resultTexture) => {
						        Result = new ImageLoaderResult(resultTexture, Url, true);
						        State = LoadingImageState.Completed;
					        });
				        }
                        else 
				        {
					        // download in a coroutine
					        Coroutiner.StartCoroutine(LoadTextureFromUrl(Url, (texture) => {
					
						        // Only successful downloads are cached and reported as not local.
						        // A failed download completes with an invalid result.
						        if(texture != null) {
							        // only add the image if it is not already inside the cache
							        if(!ImageCache.Instance.Contains(Hash))
								        ImageCache.Instance.AddImage(Url, texture);
							        else
								        Debug.Log ("The image is already inside the cache - thats curious...");

							        Result = new ImageLoaderResult(texture, Url, false);
						        }
						        else
							        Result = ImageLoaderResult.Invalid();

						        State = LoadingImageState.Completed;
					        }));
				        }
                        break;
            }
                // Each Update made in this state runs the handler again and returns true.
                case LoadingImageState.Completed:

		            try {
			            OnComplete(Result);
		            } catch {
			            // safeguard against failing handlers
		            }

                    return true;
            }

			return false;

        }

        static IEnumerator LoadTextureFromUrl(string url, System.Action<Texture2D> callback) {
			var request = new WWW(url);
	        yield return request;

            if(request.error == null) {
	            // The 2 by 2 texture is a placeholder; LoadImageIntoTexture replaces its contents
	            // and size with the downloaded image.
	            Texture2D texture = new Texture2D(2, 2);
	            request.LoadImageIntoTexture(texture);
	            callback.Invoke(texture);  
            } else {
				// Any request error reports null, which the caller turns into an invalid result.
				callback.Invoke(null);
            }
            request.Dispose();
        }

        protected void OnComplete (ImageLoaderResult result) {
			if (OnCompleted != null)
				this.OnCompleted(result);
		}
	}
}
