/*
 * Describes one ticket read from JSON, linking a coaster, optional bonus content, store IDs,
 * images and trailer videos; every key except bonusContentId is required and must be non-null.
 */
using System;
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TicketVO : BaseVO
    {
        /// <summary>
        /// Sentinel; nothing in this class reads it.
        /// </summary>
        public static readonly int InvalidSize = -1;

        [JsonConstructor]
        public TicketVO()
        {
            Id = -1;
            Title = String.Empty;
            Description = String.Empty;
            Coaster = -1;
            BonusContent = -1;
            StoreBundleIDs = null;
            Images = null;
            Videos = null;
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "description", Required = Required.Always)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "coaster", Required = Required.Always)]
        public int Coaster { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore skips a JSON null here, so this int property does not fail on
        /// null and keeps its -1 default, as it also does when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "bonusContentId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int BonusContent { get; set; }

        /// <summary>
        /// Read as a string from the videoContentNumber key; Always means it is filled on every
        /// successful parse.
        /// </summary>
        [JsonProperty(PropertyName = "videoContentNumber", Required = Required.Always)]
        public string ContentID { get; set; }

        /// <summary>
        /// Unlike in ProductVO, store IDs are required here.
        /// </summary>
        [JsonProperty(PropertyName = "storeIds", Required = Required.Always)]
        public StoreIdVO StoreBundleIDs { get; set; }

        [JsonProperty(PropertyName = "images", Required = Required.Always)]
        public TickedImageGroupVO Images { get; set; }

        [JsonProperty(PropertyName = "videos", Required = Required.Always)]
        public TicketVideoGroupVO Videos { get; set; }
    }
}
