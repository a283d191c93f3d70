/*
 * Holds one page of products with its paging counters; page, limit and total are required, and the
 * product list is read from the JSON key named videos.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductsVO : BaseVO
    {
        [JsonConstructor]
        public ProductsVO()
        {
            Page = -1;
            Limit = -1;
            Total = -1;
            // Starts as an empty list, but Always still requires the key to be present and
            // non-null.
            Products = new List <ProductVO>();
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }

        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "videos", Required = Required.Always)]
        public List <ProductVO> Products { get; set; }
    }
}
