/*
 * Image advertisement whose link and hash fields are all required in the JSON. An item that lacks
 * any of them throws during deserialization, and InterfaceConverter then tries the next listed
 * type.
 */
using Newtonsoft.Json;

namespace GarmeTo.Model.DataTransferObjects.Responses.Advertisements
{
    public class ImageAdvertisment : IAdvertisment
    {
        [JsonProperty("LinkExternal", Required = Required.Always)]
        public string LinkExternal { get; set; }

        [JsonProperty("LinkText", Required = Required.Always)]
        public string LinkText { get; set; }

        [JsonProperty("LinkToAdvertisement", Required = Required.Always)]
        public string LinkToAdvertisement { get; set; }

        [JsonProperty("Hash", Required = Required.Always)]
        public string Hash { get; set; }

        public int Showtime { get; set; }
    }
}
