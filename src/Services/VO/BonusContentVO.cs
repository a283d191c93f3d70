using Newtonsoft.Json;

namespace Services.VO
{
    /// <summary>
    /// A store bundle whose bonus content the user has unlocked.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BonusContentVO : BaseVO
    {
        [JsonProperty(PropertyName = "storeBundleId")]
        public string StoreBundleId { get; set; }
    }
}
