/*
 * Requests advertisements from the product API and returns the advertisement list from the JSON
 * reply. It builds a parameter dictionary with the method, the API function, the standard app
 * parameters and optional query and size values, then sends it as a GET request and deserializes
 * the reply into Response. Any exception from the request or from parsing yields null, so callers
 * must treat null as no result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using GarmeTo.Model.DataTransferObjects;
using GarmeTo.Model.DataTransferObjects.Responses;
using AbCommons.Helper;
using AbCommons.Models;
using Newtonsoft.Json;

namespace GarmeTo.Model.Api
{
    public static class AdvertisementApi
    {
        public static async Task<List<Advertisement>> GetAdvertisements(AppInformation appInformation,
            CultureInfo cultureInfo, int width = 0, int height = 0, string query = null)
        {
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, GarmeTo.MethodCallProductApiFunction},
                {GarmeTo.ParameterApiMethod, GarmeTo.ApiFunctionGetAdvertisement}
            };
            // AddStandartParamter runs before the try, so its ArgumentException for a missing
            // AppInformation or AppId reaches the caller instead of becoming null.
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);
            if (query != null)
            {
                param.Add(GarmeTo.ParameterQuery, query);
            }
            // Zero is the default and leaves the size out of the request; a width of 300 adds
            // width=300.
            if (width != 0)
            {
                param.Add(GarmeTo.ParameterWidth, width.ToString());
            }
            if (height != 0)
            {
                param.Add(GarmeTo.ParameterHeight, height.ToString());
            }
            try
            {
                var json = await InternetHelper.GetRequest(GarmeTo.Api, param, 15000);
                return JsonConvert.DeserializeObject<Response>(json).Data.Advertisements;
            }
            catch (Exception)
            {
                // ignored
            }

            return null;
        }
    }
}
