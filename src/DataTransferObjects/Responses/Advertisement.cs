/*
 * One advertisement slot with its width and height. Its content list is read by
 * InterfaceConverter, which tries ImageAdvertisment first and then HtmlAdvertisment.
 */
using System.Collections.Generic;
using GarmeTo.Model.DataTransferObjects.Responses.Advertisements;
using GarmeTo.Model.DataTransferObjects.Responses.Converter;
using Newtonsoft.Json;

namespace GarmeTo.Model.DataTransferObjects.Responses
{
    public class Advertisement
    {
        [JsonConverter(typeof(InterfaceConverter), typeof(ImageAdvertisment), typeof(HtmlAdvertisment))]
        public List<IAdvertisment> Content { get; set; }

        [JsonProperty("Width")]
        public int Width { get; set; }

        [JsonProperty("Height")]
        public int Height { get; set; }
    }
}
