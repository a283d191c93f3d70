/*
 * Holds one page of tickets with its paging counters; all keys are required, so the -1 and
 * empty-list defaults only show on an instance built in code, not on one read from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TicketsVO : BaseVO
    {
        [JsonConstructor]
        public TicketsVO()
        {
            Page = -1;
            Limit = -1;
            Total = -1;
            Tickets = new List <TicketVO>();
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }

        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "tickets", Required = Required.Always)]
        public List <TicketVO> Tickets { get; set; }
    }
}
