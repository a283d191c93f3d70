/*
 * Holds store identifiers per platform; AllowNull means each of the three keys must be present in
 * the JSON but may carry null.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class StoreIdVO : BaseVO
    {
        public StoreIdVO() { }

        [JsonProperty(PropertyName = "apple", Required = Required.AllowNull)]
        public string Apple { get; set; }

        [JsonProperty(PropertyName = "google", Required = Required.AllowNull)]
        public string Google { get; set; }

        [JsonProperty(PropertyName = "oculus", Required = Required.AllowNull)]
        public string Oculus { get; set; }
    }
}
