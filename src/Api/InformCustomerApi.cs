/*
 * Asks the product API to inform a customer by email. It sends the informCustomer function with
 * the address, an optional code and text and the standard app parameters as a GET request. The
 * reply body is not read: true means only that the request completed without throwing, and false
 * that it threw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using AbCommons.Helper;
using AbCommons.Models;

namespace GarmeTo.Model.Api
{
    public static class InformCustomerApi
    {
        /// <summary>
        ///     Informiert den Kunden
        /// </summary>
        public static async Task<bool> SendEmail(string email, AppInformation appInformation,
            CultureInfo cultureInfo, int code = 0, string text = null)
        {
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, GarmeTo.MethodCallProductApiFunction},
                {GarmeTo.ParameterApiMethod, GarmeTo.ApiFunctionInformCutomer},
                {GarmeTo.ParameterEmail, email}
            };
            // Code 0 is the default and is not sent; blank text is likewise left out.
            if (code != 0)
            {
                param.Add(GarmeTo.ParameterCode, code.ToString());
            }
            if (!string.IsNullOrWhiteSpace(text))
            {
                param.Add(GarmeTo.ParameterText, text);
            }
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);
            try
            {
                await InternetHelper.GetRequest(GarmeTo.Api, param, 15000);
                return true;
            }
            catch (Exception)
            {
                // ignored
            }
            return false;
        }
    }
}
