/*
 * Holds one page of ratings in the same shape as ProductsVO, with the list under the ratings key;
 * all four keys are required, so a response missing any of them fails to deserialize.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RatingsVO : BaseVO
    {
        [JsonConstructor]
        public RatingsVO()
        {
            Page = -1;
            Limit = -1;
            Total = -1;
            Ratings = new List <RatingVO>();
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }

        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "ratings", Required = Required.Always)]
        public List <RatingVO> Ratings { get; set; }
    }
}
