/*
 * Envelope of a JSON reply from the product API: the numeric code, the method name, the data
 * payload and an error message, mapped from lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace GarmeTo.Model.DataTransferObjects
{
    public class Response
    {
        [JsonProperty(PropertyName = "code")]
        public int HttpCode { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        [JsonProperty(PropertyName = "data")]
        public Responses.Data Data { get; set; }

        [JsonProperty(PropertyName = "errormsg")]
        public string ErrorMessage { get; set; }
    }
}
