/*
 * JSON model of one page of parks, in the same shape as the coaster page. All four fields are
 * required, so an incomplete response fails to deserialize rather than keeping these defaults.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ParksVO : BaseVO
    {
        [JsonConstructor]
        public ParksVO()
        {
            Page = -1;
            Limit = -1;
            Total = -1;
            // Starts empty rather than null, so code reading an unfilled instance iterates nothing
            // instead of failing.
            Parks = new List<ParkVO>();
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }

        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "parks", Required = Required.Always)]
        public List<ParkVO> Parks { get; set; }
    }
}
