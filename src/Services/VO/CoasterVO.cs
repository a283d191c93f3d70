/*
 * JSON model of a single coaster. Opt-in serialization maps only the four marked properties, and
 * Required.Always rejects JSON where any of them is missing or null.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CoasterVO : BaseVO
    {
        [JsonConstructor]
        public CoasterVO()
        {
            Id = -1;
            Title = string.Empty;
            ImageUrl = null;
            // A park id of -1 marks an instance that was not filled from JSON, since deserialized
            // JSON must supply a number.
            Park = -1;
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "image", Required = Required.Always)]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Id of the park the coaster stands in.
        /// </summary>
        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        public int Park { get; set; }
    }
}
