/*
 * Holds the endpoint address and the method, API-function and parameter names that every API class
 * uses to build its request dictionary. AddStandartParamter appends the parameters that describe
 * the app. Callers fill their method-specific keys first and then call it. Entries are added with
 * Dictionary.Add, so a caller that has already used one of the standard keys gets an
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AbCommons.Models;

namespace GarmeTo.Model.Api
{
    public static class GarmeTo
    {
        /// <summary>
        /// The value is read on every access, so the GARMETO_API environment variable overrides the
        /// built-in default address, and a change to it takes effect on the next request.
        /// </summary>
        public static string Api =>
            Environment.GetEnvironmentVariable("GARMETO_API") ?? "https://key.vendor.example/index.php";
        public const string MethodProductInfo = "productInfo";
        public const string MethodRegisterPrograms = "registerPrograms";
        public const string MethodCallProductApiFunction = "callProductAPIFunction";
        public const string MethodIsEnabled = "isEnabled";
        public const string MethodIsActivated = "isActivated";
        public const string MethodInsertActivationRequest = "insertActivationRequest";

        // ApiFunctions
        public const string ApiFunctionGetAdvertisement = "getAdvertisement";
        public const string ApiFunctionInformCutomer = "informCustomer";


        // Parameters
        public const string ParameterMethod = "method";
        /// <summary>
        /// apimethod names the product API function when method is callProductAPIFunction, as in
        /// the advertisement and inform-customer calls.
        /// </summary>
        public const string ParameterApiMethod = "apimethod";
        public const string ParameterEmail = "email";
        public const string ParameterAffiliate = "affiliate";
        public const string ParameterAppName = "appName";
        public const string ParameterAppId = "appId";
        public const string ParameterVersion = "version";
        public const string ParameterFirstName = "firstname";
        public const string ParameterLastName = "lastname";
        public const string ParameterLanguageCode = "lang";
        public const string ParameterBuildNumber = "buildNumber";
        public const string ParameterBuildId = "buildId";
        public const string ParameterFeatureAdvertisment = "feat_adv";
        public const string ParameterFeatureRegistration = "feat_reg";
        public const string ParameterFeatureTip = "feat_tip";
        public const string ParameterFeatureExpires = "feat_exp";
        public const string ParameterActivationDate = "activationDate";
        public const string ParameterRegister = "register";
        public const string ParameterVersions = "versions";
        public const string ParameterPrograms = "programs";
        public const string ParameterProgram = "program";
        public const string ParameterOsVersion = "osVersion";
        public const string ParameterOsVersionDetails = "osVersionDetails";
        public const string ParameterPlatformVersion = "platformVersion";
        public const string ParameterArchitecture = "architecture";
        public const string ParameterEdition = "edition";
        public const string ParameterOsLang = "osLang";
        public const string ParameterQuery = "query";
        public const string ParameterWidth = "width";
        public const string ParameterHeight = "height";
        public const string ParameterCode = "code";
        public const string ParameterText = "text";

        /// <summary>
        /// appInformation and a non-blank AppId are required. Every other property is optional and
        /// sent only when it is not blank, except the four feature values and the culture handled
        /// below.
        /// </summary>
        public static void AddStandartParamter(ref Dictionary<string, string> dictionary, AppInformation appInformation,
            CultureInfo cultureInfo)
        {
            // Validation happens before anything is added, so a failed call leaves the dictionary
            // unchanged.
            if (appInformation == null)
            {
                throw new ArgumentException("parameter: appInformation not valid");
            }
            if (string.IsNullOrWhiteSpace(appInformation.AppId))
            {
                throw new ArgumentException("parameter: appInformation.AppId not valid");
            }
            dictionary.Add(ParameterAppId, appInformation.AppId);


            if (!string.IsNullOrWhiteSpace(appInformation.Version))
            {
                dictionary.Add(ParameterVersion, appInformation.Version);
            }
            if (!string.IsNullOrWhiteSpace(appInformation.Affiliate))
            {
                dictionary.Add(ParameterAffiliate, appInformation.Affiliate);
            }

            //  Build Number
            if (!string.IsNullOrWhiteSpace(appInformation.BuildNumber))
            {
                dictionary.Add(ParameterBuildNumber, appInformation.BuildNumber);
            }

            if (!string.IsNullOrWhiteSpace(appInformation.BuildId))
            {
                dictionary.Add(ParameterBuildId, appInformation.BuildId);
            }

            if (!string.IsNullOrWhiteSpace(appInformation.AppName))
            {
                dictionary.Add(ParameterAppName, appInformation.AppName);
            }

            // The four feature values are always added, as their ToString text, whatever the
            // optional fields above held.
            dictionary.Add(ParameterFeatureAdvertisment, appInformation.Features.Advertisements.ToString());
            dictionary.Add(ParameterFeatureExpires, appInformation.Features.Expires.ToString());
            dictionary.Add(ParameterFeatureRegistration, appInformation.Features.LiteRegistration.ToString());
            dictionary.Add(ParameterFeatureTip, appInformation.Features.TipScreen.ToString());
            // A null culture only omits lang; for example, a culture named de-DE sends lang=de-DE.
            if (cultureInfo != null)
            {
                dictionary.Add(ParameterLanguageCode, cultureInfo.Name);
            }
        }
    }
}
