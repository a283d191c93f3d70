/*
 * JSON model of one page of coasters: the page number, page size, overall total and the coasters
 * on this page. Every field is required, so a response lacking any of them fails to deserialize.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CoastersVO : BaseVO
    {
        [JsonConstructor]
        public CoastersVO()
        {
            Page = -1;
            Limit = -1;
            Total = -1;
            // Starts as an empty list rather than null, so code reading an unfilled instance
            // iterates nothing instead of failing.
            Coasters = new List<CoasterVO>();
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }

        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "coasters", Required = Required.Always)]
        public List<CoasterVO> Coasters { get; set; }
    }
}
