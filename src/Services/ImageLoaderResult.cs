/*
 * Wraps the outcome of one image load. A result is valid only when it holds a texture, and both
 * accessors return null otherwise.
 */
using UnityEngine;

namespace Services {
	public class ImageLoaderResult
    {
        public bool FromLocal { get; set; }
        Texture2D Result { get; set; }
        public string Source { get; private set; }

        /// <summary>
        /// Null texture with an empty source. LoadingImage uses it before loading finishes and
        /// after a failed download.
        /// </summary>
        public static ImageLoaderResult Invalid() {
            return new ImageLoaderResult(null, string.Empty);
        }

        public bool IsValid() {
			return Result != null;
		}

        /// <summary>
        /// The two-argument form always marks the result as local.
        /// </summary>
        public ImageLoaderResult(Texture2D tex, string source) {
            this.Result = tex;
            this.FromLocal = true;
            this.Source = source;
        }

        public ImageLoaderResult(Texture2D tex, string source, bool fromLocal) {
            this.Result = tex;
            this.FromLocal = fromLocal;
            this.Source = source;
        }

        public Sprite AsSprite () {
            if (IsValid()) {
                // The sprite covers the whole texture, with its pivot at the centre.
                return Sprite.Create(Result, new Rect(0f, 0f, Result.width, Result.height), new Vector2(.5f, .5f));
            }
            return null;
        }

		public Texture2D AsTexture() {
			if (!IsValid())
				return null;
			return Result;
		}
	}
}
