/*
 * Pairs a voucher ID with a gallery ID; both are required non-null strings whose empty defaults
 * are replaced on every successful parse.
 */
using System;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class VoucherGalleryIdVO : BaseVO
    {
        [JsonConstructor]
        public VoucherGalleryIdVO()
        {
            VoucherId = String.Empty;
            GalleryId = String.Empty;
        }

        [JsonProperty(PropertyName = "voucherId", Required = Required.Always)]
        public String VoucherId { get; set; }

        [JsonProperty(PropertyName = "galleryId", Required = Required.Always)]
        public String GalleryId { get; set; }
    }
}
