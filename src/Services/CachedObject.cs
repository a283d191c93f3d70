using Newtonsoft.Json;

namespace Services
{
    /// <summary>
    /// One entry of the image cache index: the URL hash, its file in the cache folder and the
    /// file size in bytes.
    /// </summary>
    public class CachedObject
    {
        [JsonConstructor]
        public CachedObject()
        {
        }

        public CachedObject(string key, string directoryPath)
        {
            Key = key;
            Filename = key + Evtelio.Const.Cache.ImgFileExtension;
            Path = directoryPath + Filename;
        }

        public string Key { get; set; }
        public string Filename { get; set; }
        public string Path { get; set; }
        public int Size { get; set; }
    }
}
