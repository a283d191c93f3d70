/*
 * Groups the video variants of a product: both download entries must be present and non-null,
 * while the trailers are optional and stay null when their keys are missing.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductVideoGroupVO : BaseVO
    {
        [JsonConstructor]
        public ProductVideoGroupVO()
        {
            DownloadLow = null;
            DownloadHigh = null;
            TrailerLow = null;
            TrailerHigh = null;
        }

        [JsonProperty(PropertyName = "download_low", Required = Required.Always)]
        public ProductVideoVO DownloadLow { get; set; }

        [JsonProperty(PropertyName = "download_high", Required = Required.Always)]
        public ProductVideoVO DownloadHigh { get; set; }

        /// <summary>
        /// Default allows this key to be absent or null, so readers must check for null.
        /// </summary>
        [JsonProperty(PropertyName = "trailer_low", Required = Required.Default)]
        public ProductVideoVO TrailerLow { get; set; }

        [JsonProperty(PropertyName = "trailer_high", Required = Required.Default)]
        public ProductVideoVO TrailerHigh { get; set; }
    }
}
