using Newtonsoft.Json;

namespace Services.VO
{
    /// <summary>
    /// A bought non-consumable product with its transaction and receipt, kept on the device.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NonConsumableTransactionVO
    {
        [JsonProperty(PropertyName = "storeId")]
        public string StoreId { get; set; }

        [JsonProperty(PropertyName = "transactionId")]
        public string TransactionId { get; set; }

        [JsonProperty(PropertyName = "receipt")]
        public string Receipt { get; set; }
    }
}
