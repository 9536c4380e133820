/*
 * Talks to the key web server for customer login, password reset and token checks. Each call posts
 * a parameter dictionary and reads the integer "code" field of the JSON reply. LoginComputer
 * stores the token from a successful reply on the User, and IsTokenValid later sends that token
 * back together with the machine-bound id from GetSystemId. That id is an MD5 hex string of the
 * first processor ID, the Windows user name from WMI and the user's AbUserId, so it changes if any
 * of the three changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using GarmeTo.Model.DataTransferObjects;
using AbCommons;
using AbCommons.Helper;
using AbCommons.Models;
using Newtonsoft.Json.Linq;

namespace GarmeTo.Model.Api
{
    /// <summary>
    ///     Verwaltet das Login an Produktregistrierung im Key Webserver
    /// </summary>
    public static class AuthenticationApi
    {
        /// <summary>
        /// Method names and form field names sent to the server, and the JSON keys read from its
        /// replies.
        /// </summary>
        private const string MethodLoginCustomer = "loginCustomer";
        private const string MethodIsTokenValid = "isTokenValid";
        private const string MethodResetPassword = "resetPassword";
        private const string ParameterUser = "login";
        private const string ParameterPassword = "password";
        private const string ParameterToken = "token";
        private const string ParameterComputerId = "systemId";
        private const string JsonCode = "code";
        private const string JsonData = "data";
        private const string JsonToken = "token";

        public static async Task<bool> ResetPassword(string user, AppInformation appInformation,
            CultureInfo cultureInfo)
        {
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, MethodResetPassword},
                {ParameterUser, user}
            };
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);

            var json = await InternetHelper.PostRequest(GarmeTo.Api, param, 15000);
            if (string.IsNullOrWhiteSpace(json))
            {
                return false;
            }
            var jObject = JObject.Parse(json);
            if (jObject == null)
            {
                return false;
            }
            // A missing code becomes 0 and falls to the default branch; int.Parse throws
            // FormatException if the field holds non-numeric text.
            var code = int.Parse(jObject[JsonCode]?.ToString() ?? "0");
            // Only 200 counts as success; 403 and every other code return false.
            switch (code)
            {
                case 200:
                    return true;
                case 403:
                    return false;
                default:
                    return false;
            }
        }

        public static async Task<LoginResult> LoginComputer(User user, string password, AppInformation appInformation,
            CultureInfo cultureInfo)
        {
            // Both checks run before GetSystemId and before any network call, so a blank id or
            // password fails at once with ArgumentException.
            if (string.IsNullOrWhiteSpace(user.AbUserId))
            {
                throw new ArgumentException("parameter: user not valid");
            }
            if (string.IsNullOrWhiteSpace(password))
            {
                throw new ArgumentException("parameter: password not valid");
            }
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, MethodLoginCustomer},
                {ParameterComputerId, GetSystemId(user)},
                {ParameterUser, user.AbUserId},
                {ParameterPassword, password}
            };
            GarmeTo.AddStandartParamter(ref param, appInformation, cultureInfo);

            var json = await InternetHelper.PostRequest(GarmeTo.Api, param, 15000);
            // An empty reply counts as a temporary problem (Later), unlike a parsed reply with an
            // unknown code, which gives UnhandledError.
            if (string.IsNullOrWhiteSpace(json))
            {
                return LoginResult.Later;
            }
            var jObject = JObject.Parse(json);
            if (jObject == null)
            {
                return LoginResult.Later;
            }
            var code = int.Parse(jObject[JsonCode]?.ToString() ?? "0");
            // Example: {"code":200,"data":{"token":"abc"}} stores abc on the user and returns
            // Success; {"code":403} gives LoginWrong and {"code":506} gives ContactSupport.
            switch (code)
            {
                case 200:
                    return LoginSuccessHandler(user, jObject[JsonData]);
                case 403:
                    return LoginWrongHandler();
                case 506:
                    return LoginContactSupportHandler();
                default:
                    return LoginResult.UnhandledError;
            }
        }

        private static LoginResult LoginSuccessHandler(User user, JToken json)
        {
            // If data or token is absent, the token becomes null and the result is still Success.
            user.Token = json?[JsonToken]?.ToString();
            return LoginResult.Success;
        }

        private static LoginResult LoginWrongHandler()
        {
            return LoginResult.LoginWrong;
        }

        private static LoginResult LoginContactSupportHandler()
        {
            return LoginResult.ContactSupport;
        }

        /// <summary>
        /// Returns false without a request when no token is stored; otherwise only a reply code of
        /// 200 counts as valid. AddStandartParamter is not called here, so no app parameters are
        /// sent.
        /// </summary>
        public static async Task<bool> IsTokenValid(User user)
        {
            var token = user.Token;
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }

            // The system id goes under the login field and the token under the password field.
            var param = new Dictionary<string, string>
            {
                {GarmeTo.ParameterMethod, MethodIsTokenValid},
                {ParameterUser, GetSystemId(user)},
                {ParameterPassword, token}
            };

            var json = await InternetHelper.PostRequest(GarmeTo.Api, param, 15000);
            if (string.IsNullOrWhiteSpace(json))
            {
                return InvalidToken();
            }

            var jObject = JObject.Parse(json);
            if (jObject == null)
            {
                return InvalidToken();
            }
            var code = int.Parse(jObject[JsonCode]?.ToString() ?? "0");
            switch (code)
            {
                case 200:
                    return true;
                case 403:
                    return InvalidToken();

                default:
                    return InvalidToken();
            }
        }

        private static bool InvalidToken()
        {
            return false;
        }

        /// <summary>
        /// The same processor, Windows account and AbUserId always give the same hash; a null part
        /// is joined as empty text before hashing.
        /// </summary>
        public static string GetSystemId(User user)
        {
            var cpuId = GetCpuId();
            var windowsUser = GetWindowsUser();
            return
                HashHelper.CreateMd5HexString(
                    cpuId + windowsUser + user.AbUserId);
        }

        public static string GetSystemToken(User user)
        {
            // IsTokenValid is started without being awaited and its result is discarded; the
            // returned token is whatever User.Token holds at the call, since IsTokenValid does not
            // change it.
            Task.Factory.StartNew(() => IsTokenValid(user));
            return user.Token;
        }

        private static string GetCpuId()
        {
            // Takes the processorID of the first Win32_Processor instance; FirstOrDefault gives
            // null when WMI returns none.
            return new ManagementClass("win32_processor").GetInstances().Cast<ManagementBaseObject>()
                .Select(managementObject => managementObject.Properties["processorID"].Value.ToString()).FirstOrDefault
                ();
        }

        private static string GetWindowsUser()
        {
            // Reads the UserName of the first Win32_ComputerSystem row, the logged-on user name
            // that WMI reports.
            var query = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem");
            return query.Get().Cast<ManagementBaseObject>().Select(obj => obj["UserName"].ToString()).FirstOrDefault();
        }
    }
}
