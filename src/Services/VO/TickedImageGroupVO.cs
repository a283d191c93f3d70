/*
 * Holds image references for a ticket as strings; all three keys must be present and non-null, so
 * the null defaults never survive a successful parse.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TickedImageGroupVO : BaseVO
    {
        [JsonConstructor]
        public TickedImageGroupVO()
        {
            Overview = null;
            Selection = null;
            Ticket = null;
        }

        [JsonProperty(PropertyName = "overview", Required = Required.Always)]
        public string Overview { get; set; }

        [JsonProperty(PropertyName = "selection", Required = Required.Always)]
        public string Selection { get; set; }

        [JsonProperty(PropertyName = "ticket", Required = Required.Always)]
        public string Ticket { get; set; }
    }
}
