/*
 * JSON model of a park. Opt-in serialization maps only the three marked properties, and each must
 * be present and non-null in the JSON.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ParkVO : BaseVO
    {
        [JsonConstructor]
        public ParkVO()
        {
            Id = -1;
            Title = string.Empty;
            // LogoUrl stays null only on instances built in code, because deserialized JSON must
            // provide a non-null logo.
            LogoUrl = null;
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "logo", Required = Required.Always)]
        public string LogoUrl { get; set; }
    }
}
