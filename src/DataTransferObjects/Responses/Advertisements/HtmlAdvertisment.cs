/*
 * HTML advertisement whose constructor Base64-decodes its argument into Html; Content is required,
 * so JSON without it fails to read as this type.
 */
using AbCommons.Helper;
using Newtonsoft.Json;

namespace GarmeTo.Model.DataTransferObjects.Responses.Advertisements
{
    public class HtmlAdvertisment : IAdvertisment
    {
        public HtmlAdvertisment(string html)
        {
            Html = StringHelper.Base64Decode(html);
        }

        [JsonProperty("Content", Required = Required.Always)]
        public string Html { get; set; }

        public int Showtime { get; set; }
    }
}
