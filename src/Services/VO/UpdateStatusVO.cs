/*
 * Holds one timestamp per content kind, each read from JSON as Unix time by UnixDateTimeConverter;
 * all seven keys are required.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Services.VO {
    [JsonObject(MemberSerialization.OptIn)]
    public class UpdateStatusVO : BaseVO {
        /// <summary>
        /// The UtcNow defaults only apply to instances built in code, since every property is
        /// required and is overwritten on parse.
        /// </summary>
        [JsonConstructor]
        public UpdateStatusVO() {
            Type = DateTime.UtcNow;
            Media = DateTime.UtcNow;
            Category = DateTime.UtcNow;
            Park = DateTime.UtcNow;
            Coaster = DateTime.UtcNow;
            Video = DateTime.UtcNow;
            Ticket = DateTime.UtcNow;
        }

        /// <summary>
        /// UnixDateTimeConverter reads a count of seconds since the Unix epoch, so a value of 3600
        /// becomes a DateTime one hour after the epoch.
        /// </summary>
        [JsonProperty(PropertyName = "type", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Type { get; set; }

        [JsonProperty(PropertyName = "media", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Media { get; set; }

        [JsonProperty(PropertyName = "category", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Category { get; set; }

        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Park { get; set; }

        [JsonProperty(PropertyName = "coaster", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Coaster { get; set; }

        [JsonProperty(PropertyName = "video", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Video { get; set; }

        [JsonProperty(PropertyName = "ticket", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Ticket { get; set; }
    }
}
