using Newtonsoft.Json;

namespace Services.VO
{
    /// <summary>
    /// A product's images: the same two as a voucher's.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductImageGroupVO : VoucherImageGroupVO
    {
    }
}
