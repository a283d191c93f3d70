/*
 * Records one voucher read from JSON, carrying the park, coaster and content it covers, the store
 * and transaction of its purchase, and its images; every key is required and must be non-null.
 */
using System;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class VoucherVO : BaseVO
    {
        [JsonConstructor]
        public VoucherVO()
        {
            Park = String.Empty;
            Images = null;
            ParkTitle = String.Empty;
            CoasterTitle = String.Empty;
            BoughtAt = DateTime.MinValue;
            CoasterId = -1;
            ContentId = String.Empty;
            StoreId = -1;
            TransactionId = String.Empty;
            TicketId = String.Empty;
            ContentTitle = String.Empty;
        }

        /// <summary>
        /// Park is a string here, whereas ProductVO reads park as an int.
        /// </summary>
        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        public String Park { get; set; }

        [JsonProperty(PropertyName = "images", Required = Required.Always)]
        public VoucherImageGroupVO Images { get; set; }

        [JsonProperty(PropertyName = "parkTitle", Required = Required.Always)]
        public String ParkTitle { get; set; }

        [JsonProperty(PropertyName = "coasterTitle", Required = Required.Always)]
        public String CoasterTitle { get; set; }

        /// <summary>
        /// No converter is attached, so this uses the serializer's default date parsing rather than
        /// the Unix seconds read by UpdateStatusVO.
        /// </summary>
        [JsonProperty(PropertyName = "boughtAt", Required = Required.Always)]
        public DateTime BoughtAt { get; set; }

        [JsonProperty(PropertyName = "coasterId", Required = Required.Always)]
        public int CoasterId { get; set; }

        /// <summary>
        /// Uses the same videoContentNumber key as TicketVO.ContentID, read as a string.
        /// </summary>
        [JsonProperty(PropertyName = "videoContentNumber", Required = Required.Always)]
        public String ContentId { get; set; }

        /// <summary>
        /// StoreId is an int while TicketId and TransactionId are strings, so the JSON must supply
        /// matching types.
        /// </summary>
        [JsonProperty(PropertyName = "storeId", Required = Required.Always)]
        public int StoreId { get; set; }

        [JsonProperty(PropertyName = "transactionId", Required = Required.Always)]
        public String TransactionId { get; set; }

        [JsonProperty(PropertyName = "ticketId", Required = Required.Always)]
        public String TicketId { get; set; }

        [JsonProperty(PropertyName = "contentTitle", Required = Required.Always)]
        public String ContentTitle { get; set; }
    }
}
