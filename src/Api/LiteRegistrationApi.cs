/*
 * Handles email-based light registration against the key server: checking newsletter status,
 * requesting an activation link and checking whether the app was activated for an address. Each
 * method validates its input, builds a parameter dictionary with the standard app parameters and
 * sends a GET request. SendActivationLink returns a LiteRegistration whose Version comes from
 * RegistrationApi.CreateVersion. The caller can store it and later confirm activation with
 * IsApplicationActivatedForUser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using GarmeTo.Model.DataTransferObjects;
using AbCommons.Helper;
using AbCommons.Models;
using Version = GarmeTo.Model.DataTransferObjects.Version;

namespace GarmeTo.Model.Api
{
    public static class LiteRegistrationApi
    {
        /// <summary>
        /// Replies are matched by substring: any reply that contains this text counts as a positive
        /// answer.
        /// </summary>
        private const string ResponseIsvalid = "isvalid";

        public static async Task<bool> IsUserInNewsletter(string email, AppInformation appInformation,
            CultureInfo cultureInfo)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new ArgumentException("parameter: email not valid");
            }
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, GarmeTo.MethodIsEnabled},
                {GarmeTo.ParameterEmail, email}
            };
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);
            // This request is not wrapped in try, unlike the other two, so request errors reach
            // the caller. bool.Parse throws FormatException unless the reply is true or false
            // text, in any letter case and with surrounding whitespace allowed.
            var json = await InternetHelper.GetRequest(GarmeTo.Api, param, 15000);
            if (string.IsNullOrWhiteSpace(json))
            {
                return false;
            }
            return bool.Parse(json);
        }

        public static async Task<LiteRegistration> SendActivationLink(User user, AppInformation appInformation,
            CultureInfo cultureInfo, Program program)
        {
            // A null user also fails this check and appears as empty text in the message;
            // otherwise the message holds User.ToString.
            if (user == null || string.IsNullOrWhiteSpace(user.Email))
            {
                throw new ArgumentException("parameter: " + user + " not valid");
            }
            if (program == null)
            {
                throw new ArgumentException("no program found to request activation");
            }
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, GarmeTo.MethodInsertActivationRequest},
                {GarmeTo.ParameterEmail, user.Email}
            };
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);
            if (!string.IsNullOrWhiteSpace(user.FirstName))
            {
                param.Add(GarmeTo.ParameterFirstName, user.FirstName);
            }
            if (!string.IsNullOrWhiteSpace(user.LastName))
            {
                param.Add(GarmeTo.ParameterLastName, user.LastName);
            }
            string json;
            try
            {
                json = await InternetHelper.GetRequest(GarmeTo.Api, param, 15000);
            }
            catch (Exception)
            {
                return null;
            }
            // Success requires a non-blank reply containing isvalid; a failed request or any other
            // reply yields null instead of an exception.
            if (string.IsNullOrWhiteSpace(json) || !json.Contains(ResponseIsvalid))
            {
                return null;
            }
            // ActivationLinkSend records the local time of this request, and Activated starts
            // false until activation is confirmed.
            return new LiteRegistration
            {
                ActivationLinkSend = DateTime.Now,
                Activated = false,
                Version = RegistrationApi.CreateVersion(appInformation)
            };
        }

        public static async Task<bool> IsApplicationActivatedForUser(string email, AppInformation appInformation,
            CultureInfo cultureInfo)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new ArgumentException("parameter: email not valid");
            }
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, GarmeTo.MethodIsActivated},
                {GarmeTo.ParameterEmail, email}
            };
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);
            try
            {
                var json = await InternetHelper.GetRequest(GarmeTo.Api, param, 15000);
                return !string.IsNullOrWhiteSpace(json) && json.Contains(ResponseIsvalid);
            }
            catch (Exception)
            {
                // ignored
            }
            return false;
        }
    }
}
