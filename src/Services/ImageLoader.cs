using System;
using System.Collections;
using Evtelio.Utils;

namespace Services
{
    /// <summary>
    /// Loads an image from a local file, the image cache or the network through a LoadingImage,
    /// polled once per frame on the Coroutiner.
    /// </summary>
    public static class ImageLoader
    {
        /// <summary>
        /// The callback runs exactly once, with an invalid result when the image could not be had.
        /// </summary>
        public static void GetImage(string url, Action<ImageLoaderResult> callback)
        {
            Coroutiner.StartCoroutine(Load(url, callback));
        }

        static IEnumerator Load(string url, Action<ImageLoaderResult> callback)
        {
            var loading = new LoadingImage(url, new ImageLoaderConfig().setOnCompleteHandler(callback));
            if (!loading.IsValid())
            {
                if (callback != null) callback(ImageLoaderResult.Invalid());
                yield break;
            }

            while (!loading.Update(null))
            {
                yield return null;
            }
        }
    }
}
