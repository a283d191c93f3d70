/*
 * Holds one video's URL and size; the URL is required, while the size may be absent.
 */
using System;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductVideoVO : BaseVO
    {
        public static readonly int InvalidSize = -1;

        [JsonConstructor]
        public ProductVideoVO()
        {
            Url = String.Empty;
            Size = InvalidSize;
        }

        [JsonProperty(PropertyName = "url", Required = Required.Always)]
        public String Url { get; set; }

        /// <summary>
        /// Stays at InvalidSize (-1) when the JSON omits size.
        /// </summary>
        [JsonProperty(PropertyName = "size", Required = Required.Default)]
        public int Size { get; set; }
    }
}
