using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Evtelio.Utils
{
    /// <summary>
    /// File access under the persistent data path, JSON files, images and Resources text.
    /// </summary>
    public static class Filesystem
    {
        public static string PersistentPath
        {
            get { return Application.persistentDataPath; }
        }

        public static char DirectorySeparator
        {
            get { return Path.DirectorySeparatorChar; }
        }

        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public static string GetDirectoryPath(DirectoryInfo directory)
        {
            return directory.FullName.TrimEnd(DirectorySeparator);
        }

        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// With overwrite an existing folder is deleted with its content and made again empty.
        /// </summary>
        public static DirectoryInfo CreateDirectory(string path, bool overwrite)
        {
            if (overwrite && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }

            return Directory.CreateDirectory(path);
        }

        public static DirectoryInfo CreateDirectory(string parent, string folder, bool overwrite)
        {
            return CreateDirectory(Combine(parent, folder), overwrite);
        }

        /// <summary>
        /// Also takes a URL, which is never a file.
        /// </summary>
        public static bool FileExists(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public static bool FileExists(string directory, string filename)
        {
            return FileExists(Combine(directory, filename));
        }

        public static bool DeleteFile(string path)
        {
            if (!File.Exists(path)) return false;
            File.Delete(path);
            return true;
        }

        public static bool DeleteFile(string directory, string filename)
        {
            return DeleteFile(Combine(directory, filename));
        }

        public static string LoadText(string path)
        {
            return File.ReadAllText(path);
        }

        public static string LoadText(string directory, string filename)
        {
            return LoadText(Combine(directory, filename));
        }

        /// <summary>
        /// The path is relative to a Resources folder; its extension is dropped, as Resources.Load
        /// wants, e.g. "MockupData/Categories.json" loads "MockupData/Categories".
        /// </summary>
        public static string LoadTextFromResourcePath(string path)
        {
            string resourcePath = Path.ChangeExtension(path, null).Replace('\\', '/');
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                throw new FileNotFoundException("Resource not found: " + resourcePath);
            }

            return asset.text;
        }

        /// <summary>
        /// Null when the file is missing or does not parse.
        /// </summary>
        public static T LoadJson<T>(string directory, string filename)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(LoadText(directory, filename));
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not load " + filename + ": " + e.Message);
                return default(T);
            }
        }

        public static void SaveJson<T>(ref T data, string directory, string filename, bool prettyPrint = Const.Cache.PrettyPrintedData, bool createDirectory = true)
        {
            if (createDirectory)
            {
                Directory.CreateDirectory(directory);
            }

            string json = JsonConvert.SerializeObject(data, prettyPrint ? Formatting.Indented : Formatting.None);
            File.WriteAllText(Combine(directory, filename), json);
        }

        /// <summary>
        /// Saves the texture as PNG; false when it could not be encoded or written.
        /// </summary>
        public static bool SaveImage(string path, Texture2D texture)
        {
            try
            {
                File.WriteAllBytes(path, texture.EncodeToPNG());
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not save image " + path + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls back at once, with null when the file cannot be read or decoded.
        /// </summary>
        public static void LoadImage(string path, Action<Texture2D> callback)
        {
            Texture2D texture = null;
            if (FileExists(path))
            {
                texture = new Texture2D(2, 2);
                if (!texture.LoadImage(File.ReadAllBytes(path)))
                {
                    texture = null;
                }
            }

            callback(texture);
        }
    }
}
