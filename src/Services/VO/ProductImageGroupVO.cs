using Newtonsoft.Json;

namespace Services.VO
{
    /// <summary>
    /// Like TickedImageGroupVO but without the ticket image.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductImageGroupVO : BaseVO
    {
        [JsonConstructor]
        public ProductImageGroupVO()
        {
            Overview = null;
            Selection = null;
        }

        [JsonProperty(PropertyName = "overview", Required = Required.Always)]
        public string Overview { get; set; }

        [JsonProperty(PropertyName = "selection", Required = Required.Always)]
        public string Selection { get; set; }
    }
}
