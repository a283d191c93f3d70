/*
 * Holds a rating aggregate for one item; id, sum, count and average must be present and non-null.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RatingVO : BaseVO
    {
        [JsonConstructor]
        public RatingVO()
        {
            Id = -1;
            Sum = -1f;
            Count = -1;
            Average = -1f;
            Own = -1f;
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "sum", Required = Required.Always)]
        public float Sum { get; set; }

        [JsonProperty(PropertyName = "count", Required = Required.Always)]
        public int Count { get; set; }

        [JsonProperty(PropertyName = "average", Required = Required.Always)]
        public float Average { get; set; }

        /// <summary>
        /// Own is optional, and when the key is absent it keeps the -1 default, so a negative value
        /// here means no own rating was sent.
        /// </summary>
        [JsonProperty(PropertyName = "own", Required = Required.Default)]
        public float Own { get; set; }
    }
}
