/*
 * Runs the client once against the key service and prints each result. It first builds the app
 * description, culture and user that every call takes. It then logs in, checks the token and
 * fetches product info and advertisements, in that order. The login must come first because it
 * stores the token on the user object, and IsTokenValid then sends that token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AbCommons.Models;
using GarmeTo.Model.Api;
using GarmeTo.Model.DataTransferObjects;
using GarmeTo.Model.DataTransferObjects.Responses;

namespace GarmeTo.Model.Example
{
    public static class Example
    {
        public static async Task Main()
        {
            var app = new AppInformation {AppId = "garmeto-demo", AppName = "GarmeTo Demo", Version = "2.5"};
            var culture = CultureInfo.GetCultureInfo("en-US");
            var user = new User {AbUserId = "demo-user", Email = "demo@example.com"};

            Console.WriteLine("Key server: " + Api.GarmeTo.Api);
            Console.WriteLine("Login: " + await AuthenticationApi.LoginComputer(user, "demo-pass", app, culture));
            Console.WriteLine("Token valid: " + await AuthenticationApi.IsTokenValid(user));
            Console.WriteLine("Product info: " + await ProductInfoApi.GetProductInfo(app, culture));
            var ads = await AdvertisementApi.GetAdvertisements(app, culture);
            Console.WriteLine("Ads: " + (ads == null ? "none, the call failed" : ads.Count.ToString()));
            // GetAdvertisements gives null when the call fails, so the loop falls back to an empty
            // list instead of throwing on null.
            foreach (var ad in ads ?? new List<Advertisement>())
            {
                var kinds = string.Join(", ", ad.Content.Select(content => content.GetType().Name));
                Console.WriteLine("Ad " + ad.Width + "x" + ad.Height + ": " + kinds);
            }
        }
    }
}
