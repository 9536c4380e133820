/*
 * Fetches product information by sending the productInfo method with the standard app parameters
 * as a GET request. It returns the raw reply text unparsed and does not catch exceptions from the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using AbCommons.Helper;
using AbCommons.Models;

namespace GarmeTo.Model.Api
{
    public static class ProductInfoApi
    {
        public static async Task<string> GetProductInfo(AppInformation appInformation, CultureInfo cultureInfo)
        {
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, GarmeTo.MethodProductInfo}
            };
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);
            return await InternetHelper.GetRequest(GarmeTo.Api, param, 15000);
        }
    }
}
