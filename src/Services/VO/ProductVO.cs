/*
 * Describes one product read from JSON by Json.NET, with nested store IDs, image and video groups
 * and a rating; the constructor's defaults survive only for keys that are optional and absent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    /// <summary>
    /// OptIn means only members marked with JsonProperty are read or written.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductVO : BaseVO
    {
        /// <summary>
        /// Sentinel for an unknown size; nothing in this class reads it.
        /// </summary>
        public static readonly int InvalidSize = -1;

        /// <summary>
        /// StringEnumConverter matches the EnumMember strings, so state is read from text such as
        /// STATE_ARCHIVED; Unknown has no mapped string and serves as the constructor's default.
        /// </summary>
        public enum ProductState
        {
            [EnumMember(Value = "STATE_PUBLISHED")]
            Published,
            [EnumMember(Value = "STATE_ARCHIVED")]
            Archived,
            Unknown = -1
        };

        [JsonConstructor]
        public ProductVO()
        {
            Id = -1;
            StoreBundleIDs = null;
            State = ProductState.Unknown;
            GroupType = Evtelio.ProductGroupType.Unknown;
            Title = String.Empty;
            Description = String.Empty;
            // Starts as an empty list, so a missing categories key leaves a usable collection
            // rather than null.
            Categories = new List <int>();
            Park = -1;
            Images = null;
            Videos = null;
            Rating = null;
            IsAnimatedContent = false;
        }

        /// <summary>
        /// Always means a missing or null id makes deserialization throw, so the -1 default never
        /// survives a successful parse.
        /// </summary>
        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "storeIds", Required = Required.Default)]
        public StoreIdVO StoreBundleIDs { get; set; }

        [JsonProperty(PropertyName = "type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public Evtelio.ProductGroupType GroupType { get; set; }

        /// <summary>
        /// DisallowNull means the key may be absent, which leaves State at Unknown, but an explicit
        /// null throws.
        /// </summary>
        [JsonProperty(PropertyName = "state", Required = Required.DisallowNull)]
        [JsonConverter(typeof (StringEnumConverter))]
        public ProductState State { get; set; }

        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public String Title { get; set; }

        [JsonProperty(PropertyName = "description", Required = Required.Default)]
        public String Description { get; set; }

        [JsonProperty(PropertyName = "categories", Required = Required.Default)]
        public List <int> Categories { get; set; }

        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        public int Park { get; set; }

        [JsonProperty(PropertyName = "images", Required = Required.Always)]
        public ProductImageGroupVO Images { get; set; }

        [JsonProperty(PropertyName = "videos", Required = Required.Always)]
        public ProductVideoGroupVO Videos { get; set; }

        [JsonProperty(PropertyName = "ratings", Required = Required.Always)]
        public RatingVO Rating { get; set; }

        [JsonProperty(PropertyName = "animatedContent", Required = Required.Default)]
        public bool IsAnimatedContent { get; set; }
    }
}
