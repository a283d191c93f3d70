/*
 * JSON model of a category. Opt-in serialization maps only the marked properties. Required.Always
 * makes deserialization fail when any of them is absent or null, so the constructor defaults hold
 * only on instances built in code.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CategoryVO : BaseVO
    {
        [JsonConstructor]
        public CategoryVO()
        {
            Id = -1;
            Title = string.Empty;
            ImageUrl = null;
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "image", Required = Required.Always)]
        public string ImageUrl { get; set; }
    }
}
