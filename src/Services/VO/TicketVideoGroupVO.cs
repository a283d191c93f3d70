/*
 * Holds the trailer pair for a ticket, reusing ProductVideoVO; unlike the product video group,
 * both trailers are required and there are no download entries.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TicketVideoGroupVO : BaseVO
    {
        [JsonConstructor]
        public TicketVideoGroupVO()
        {
            TrailerLow = null;
            TrailerHigh = null;
        }


        [JsonProperty(PropertyName = "trailer_low", Required = Required.Always)]
        public ProductVideoVO TrailerLow { get; set; }

        [JsonProperty(PropertyName = "trailer_high", Required = Required.Always)]
        public ProductVideoVO TrailerHigh { get; set; }
    }
}
