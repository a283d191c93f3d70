/*
 * Holds the options for one image load, set through chained setters that each return the same
 * object. LoadingImage copies these values when it is created.
 */
using System;
using UnityEngine;
using System.Security;

namespace Services {
	public class ImageLoaderConfig {

		public int Id; // the id of the object - we use this to know wich objects to set image on when done loading
		/// <summary>
		/// Defaults are 250 by 300, cached copies allowed and not fullscreen.
		/// </summary>
		public int Width = 250;
		public int Height = 300;
		public bool AllowLocal = true;
		public bool Fullscreen = false;

		public Action<ImageLoaderResult> OnCompletedHandler;

		public ImageLoaderConfig() {
			
		}
		public ImageLoaderConfig SetId (int id) {
			this.Id = id;
			return this;
		}
		public ImageLoaderConfig SetWidth(int width) {
			this.Width = width;
			return this;
		}
		public ImageLoaderConfig SetHeight(int height) {
			this.Height = height;
			return this;
		}
		public ImageLoaderConfig SetAllowLocal(bool local) {
			this.AllowLocal = local;
			return this;
		}
		public ImageLoaderConfig SetFullscreen (bool useFullscreen) {
			this.Fullscreen = useFullscreen;
			return this;
		}
		public ImageLoaderConfig setOnCompleteHandler(Action<ImageLoaderResult> completed){
			this.OnCompletedHandler = completed;
			return this;
		}
		/// <summary>
		/// The memberwise clone is shallow, so the copy shares the completion handler delegate with
		/// the original.
		/// </summary>
		public ImageLoaderConfig Clone () {
			return (ImageLoaderConfig)this.MemberwiseClone();
		}
	}
}
