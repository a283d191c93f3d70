/*
 * Keeps downloaded textures on disk under the persistent path, indexed by a dictionary from URL
 * hash to CachedObject that is saved as a JSON file. Construction creates the folder, loads or
 * resets the index, and then reconciles the index with the folder. That reconciliation drops
 * entries whose file is gone and deletes files that no entry names. AddImage writes the image
 * before adding its entry and saving the index. GetImage looks the entry up by hash and loads the
 * file asynchronously through a callback. The dictionary is static and is used by whichever
 * instance is current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtelio.Utils;
using UnityEngine;

namespace Services
{
    public class ImageCache
    {
        private static ImageCache _instance = null;
        private static Dictionary<string, CachedObject> _cache;

        private string absoluteImageCacheDirectoryPath = string.Empty;
        private string imageCacheDirectoryName;
        private string cacheHashFileName;

        /// <summary>
        /// Built lazily on first access with the folder "ImageCache" and the index file
        /// "ImageCache.ar". The setter can swap the instance, but the static dictionary stays
        /// whatever the last constructor or Clear left.
        /// </summary>
        public static ImageCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ImageCache("ImageCache", "ImageCache.ar");
                }

                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public static Dictionary<string, CachedObject> Cache { get { return _cache; } }
        
        /// <summary>
        /// The order matters: the folder path must be set before CheckCachedFiles lists the folder,
        /// and the dictionary must be loaded before it is compared with the files.
        /// </summary>
        private ImageCache(string foldername, string fileName)
        {
            cacheHashFileName = fileName;
            imageCacheDirectoryName = foldername;

            CreateCacheFolder(imageCacheDirectoryName);
            InitCacheDictionary();
            CheckCachedFiles(true);
        }

        private void CreateCacheFolder(string foldername, bool overwrite = false){
            DirectoryInfo dir = Filesystem.CreateDirectory(Filesystem.PersistentPath, foldername, overwrite);
            // Stored with a trailing separator so item file names can be appended directly when
            // building paths.
            absoluteImageCacheDirectoryPath = Filesystem.GetDirectoryPath(dir) + Filesystem.DirectorySeparator;
        }

        private void InitCacheDictionary(){

            Debug.Log("Loading cache");

            if(Filesystem.FileExists(Filesystem.PersistentPath, cacheHashFileName)) {
                _cache = Filesystem.LoadJson<Dictionary<string, CachedObject>>(Filesystem.PersistentPath,cacheHashFileName);
            }

            // A missing index file, or one that loads as null, leads to Clear, which deletes the
            // index and recreates the folder with overwrite so no unindexed files remain. Clear
            // sets _cache to null, so the empty dictionary must be assigned after it.
            if(_cache == null){
                Clear();

                _cache = new Dictionary<string, CachedObject>();
            }
        }

        public bool Contains(string key) {
            return Cache.ContainsKey(key);
        }

        public bool ContainsUrl(string url) {
            return Cache.ContainsKey(CreateUrlHash(url));
        }

        /// <summary>
        /// The URL hash is the key. The image file is written first, and only if the write succeeds
        /// is the entry added, with its byte size taken from the written file, and the index saved.
        /// A failed write therefore leaves no entry.
        /// </summary>
        public void AddImage(string url, Texture2D texture) {
            if (texture == null) return;
            var hash = CreateUrlHash(url);

            if (Contains(hash) == false) {
                var cachedItem = new CachedObject(hash, absoluteImageCacheDirectoryPath);
                var path = cachedItem.Path;

                // Save Image
                bool saved = Filesystem.SaveImage(path, texture);

                // Update CachedObject with Size
                if (saved) {
                    var fileInfo = new FileInfo(path);
                    cachedItem.Size = (int)fileInfo.Length;
                    UpdateDicionary(cachedItem);
                }
                else { Debug.Log("Caching failed"); }
            }
            else { Debug.LogWarning("Tried to add already cached url (shouldn't have come that far)"); }
        }

        public void UpdateDicionary(CachedObject cachedItem, bool saveDictionary = true) {
            // Dictionary.Add throws on a duplicate key, so callers check Contains first, as
            // AddImage does.
            Cache.Add(cachedItem.Key, cachedItem);
            if(saveDictionary) Save();
        }

        /// <summary>
        /// Expects the URL to be cached already; LoadingImage checks Contains before calling.
        /// </summary>
        public void GetImage(string url, Action<Texture2D> callback) {

            var hash = CreateUrlHash(url);
            var cachedFile = GetCachedImage(hash);
            Filesystem.LoadImage(cachedFile.Path, callback);
        }

        private CachedObject GetCachedImage(string hash) {
            CachedObject cachedObject;
            Cache.TryGetValue(hash, out cachedObject);
            return cachedObject;
        }

        public void Save() {
            Filesystem.SaveJson<Dictionary<string, CachedObject>>(ref _cache, Filesystem.PersistentPath, cacheHashFileName);

            Debug.Log("cached files:" + _cache.Count);
        }

        /// <summary>
        /// Returns the text after the last slash: "a/b/c.png" gives "c.png" and "a/b/" gives an
        /// empty string.
        /// </summary>
        static string StripImageNameFromUrl(string url) {
            if (string.IsNullOrEmpty(url)) {
                return string.Empty;
            } 

            string[] pstrings = url.Split('/');
            if(pstrings.Count() > 0){
                string last = pstrings[(pstrings.Length - 1)];
                return string.IsNullOrEmpty(last) ? string.Empty : last;
            }
            return string.Empty;
        }

        public void Clear() {

            _cache = null;
            Filesystem.DeleteFile(Filesystem.PersistentPath, cacheHashFileName);
            CreateCacheFolder(imageCacheDirectoryName, true);

            Debug.Log("cache deleted!");
        }

        /// <summary>
        /// Drops the entry before deleting its file and returns whether the file was deleted. The
        /// index file is rewritten only when saveImmediately is set, so several removals can share
        /// one Save.
        /// </summary>
        public bool Remove(string url, bool saveImmediately = false) {
            var hash = CreateUrlHash(url);

            if (_cache.ContainsKey(hash)) {
                var cachedImage = GetCachedImage(hash);

                _cache.Remove(hash);

                bool deleted = Filesystem.DeleteFile(cachedImage.Path);

                if (saveImmediately) this.Save();

                return deleted;
            } else {
                return false;
            }
        }

        /// <summary>
        /// When the file count and entry count differ, both passes run once. When the counts match
        /// but either pass changed something, the whole check runs again, because equal counts can
        /// hide a mismatch. Example: two files and two entries, where one entry's file is missing
        /// and one file is unnamed. The dictionary pass drops the entry, the rerun sees two files
        /// and one entry, and the directory pass deletes the extra file.
        /// </summary>
        public void CheckCachedFiles(bool checkSchedule = true) {
            DirectoryInfo folder = new DirectoryInfo(this.absoluteImageCacheDirectoryPath);
            FileInfo[] files = folder.GetFiles();

            // if empty both - nothing to clean up
            if (files.Length == 0 && Cache.Count == 0) return;
            else if (files.Length != Cache.Count) {
                this.CheckCacheDictionary();
                this.CheckCacheDirectory();
            } else {
                if (!CheckCacheDictionary()) {
                    if (!CheckCacheDirectory()) {
                        Debug.Log("nothing to clean up");
                    } else {
                        CheckCachedFiles(true);
                    }
                } else {
                    CheckCachedFiles(true);
                }
            }
        }

        /// <summary>
        /// Sums the sizes recorded at caching time, in bytes, not the current file sizes on disk.
        /// </summary>
        public int GetCacheSize() {
            List<CachedObject> images = Cache.Values.ToList();

            int size = 0;
            foreach (var image in images) {
                size += image.Size;
            }
            Debug.Log("cache size : " + size + "  bytes");
            return size;
        }

        private bool CheckCacheDictionary() {
            bool changed = false;
            // Values are copied to an array first because removing from a dictionary while
            // enumerating its Values would throw.
            var entries = new CachedObject[_cache.Values.Count];
            _cache.Values.CopyTo(entries,0);

            foreach (var item in entries) {
                // check if key exists as file

                var filePath = item.Path;
                if (File.Exists(filePath) == false) {
                    Debug.Log("file does not exist on disk remove from cache: " + filePath);
                    if (_cache.ContainsKey(item.Key)) {
                        _cache.Remove(item.Key);
                    } else {
                        Debug.Log("could not remove file! Item not found.. " + item.Path + " before: ");
                    }
                    changed = true;
                }
            }
            return changed;
        }

        private bool CheckCacheDirectory() {
            bool changed = false;
            // crate a dictionary of value,key to match against file name 
            var nameFileDicionary = GetNameFileDictionary();

            // check if file exists in dictionary
            foreach (string file in Directory.GetFiles(this.absoluteImageCacheDirectoryPath)) {
                // The last path segment is the bare file name, which is compared against each
                // entry's Filename.
                var segments = file.Split(Filesystem.DirectorySeparator);
                var filename = segments[(segments.Length - 1)];
                if (!nameFileDicionary.ContainsKey(filename)) {
                    Debug.Log("Not in CacheDictionary -- Remove file for hash: " + filename);
                    var deleted = Filesystem.DeleteFile(file);

                    if(!deleted){
                        Debug.Log("file could not be deleted.. ");
                    }
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Maps each entry's Filename to the entry; Add throws if two entries share a file name.
        /// </summary>
        private Dictionary<string, CachedObject> GetNameFileDictionary() {

            var dict = new Dictionary<string, CachedObject>();

            foreach (var entry in Cache) {
                dict.Add(entry.Value.Filename, entry.Value );
            }

            return dict;
        }

        /// <summary>
        /// Null or empty URL gives null. Otherwise the first four bytes of the URL's MD5 hash as
        /// 8 hex digits, the same in every run of the app.
        /// </summary>
        public static string CreateUrlHash(string url) {
            if (String.IsNullOrEmpty(url)) return null;
            return BitConverter.ToUInt32(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(url)), 0).ToString("X8");
        }
    }
}
