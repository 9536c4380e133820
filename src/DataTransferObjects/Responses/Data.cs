/*
 * Reply payload; the ads key maps to the advertisement list that GetAdvertisements returns.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GarmeTo.Model.DataTransferObjects.Responses
{
    public class Data
    {
        [JsonProperty("ads")]
        public List<Advertisement> Advertisements { get; set; }
    }
}
