/*
 * Checks the model without a server. It covers ad JSON turning into typed content, a registration
 * surviving an XmlSerializer round trip, SimpleCrypter's encryption, hashing and XML escaping, the
 * standard request parameters, version parsing and the system id. Each test builds its input
 * inline, so every expected value can be traced within the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using AbCommons.Models;
using GarmeTo.Helper.Encryption;
using GarmeTo.Model.Api;
using GarmeTo.Model.DataTransferObjects;
using GarmeTo.Model.DataTransferObjects.Responses.Advertisements;
using Newtonsoft.Json;
using Xunit;
using Version = GarmeTo.Model.DataTransferObjects.Version;

namespace GarmeTo.Model.Tests
{
    public class ModelTests
    {
        [Fact]
        public void AdAnswerComesOutTyped()
        {
            // The HTML is sent Base64-encoded from UTF-8 bytes, so the ä checks that Html is
            // decoded with the same encoding.
            var html = Convert.ToBase64String(Encoding.UTF8.GetBytes("<h1>Hi ä</h1>"));
            // The JSON does not name the kind of each item. An item with Content must become an
            // HTML ad, and one with link fields must become an image ad.
            var json = "{\"code\":200,\"data\":{\"ads\":[" +
                       "{\"Width\":300,\"Height\":250,\"Content\":[{\"Content\":\"" + html + "\",\"Showtime\":10}]}," +
                       "{\"Width\":728,\"Height\":90,\"Content\":[{\"LinkExternal\":\"e\",\"LinkText\":\"t\"," +
                       "\"LinkToAdvertisement\":\"a\",\"Hash\":\"h\",\"Showtime\":5}]}]}}";

            var ads = JsonConvert.DeserializeObject<Response>(json).Data.Advertisements;

            var htmlAd = Assert.IsType<HtmlAdvertisment>(Assert.Single(ads[0].Content));
            Assert.Equal("<h1>Hi ä</h1>", htmlAd.Html);
            Assert.Equal(10, htmlAd.Showtime);
            Assert.Equal("e", Assert.IsType<ImageAdvertisment>(Assert.Single(ads[1].Content)).LinkExternal);
        }

        [Fact]
        public void RegistrationReadsBackFromXml()
        {
            var program = new DataTransferObjects.Program
            {
                AppId = "garmeto-demo",
                Name = "GarmeTo Demo",
                LiteRegistration = new LiteRegistration {Activated = true, Version = new Version {Major = 2, Minor = 5}}
            };
            // There are two entries so the test can check that the keys keep their order and each
            // value keeps its own fields: the affiliate on 2.4 and IsTracked on 2.5.
            program.InstallationDates.Add("2.4", new Version {Major = 2, Minor = 4, Affiliate = "aff"});
            program.InstallationDates.Add("2.5", new Version {Major = 2, Minor = 5, IsTracked = true});
            // User = {…} sets properties on the User that Registration already holds, so
            // Registration must create that object itself, or this line throws
            // NullReferenceException.
            var registration = new Registration {User = {Email = "demo@example.com", Token = "t1"}, Version = 3};
            registration.Programs.Add(program);
            var serializer = new XmlSerializer(typeof(Registration));
            var writer = new StringWriter();

            serializer.Serialize(writer, registration);
            var read = (Registration) serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(registration.User.ToString(), read.User.ToString());
            Assert.Equal("t1", read.User.Token);
            Assert.Equal(3, read.Version);
            var readProgram = Assert.Single(read.Programs);
            Assert.Equal("GarmeTo Demo", readProgram.Name);
            Assert.True(readProgram.LiteRegistration.Activated);
            // A version prints as major.minor, plus " - " and the affiliate only when one is set:
            // 2.5 without an affiliate, 2.4 - aff with one.
            Assert.Equal("2.5", readProgram.LiteRegistration.Version.ToString());
            Assert.Equal(new[] {"2.4", "2.5"}, readProgram.InstallationDates.Keys);
            Assert.Equal("2.4 - aff", readProgram.InstallationDates["2.4"].ToString());
            Assert.True(readProgram.InstallationDates["2.5"].IsTracked);
        }

        [Fact]
        public void SimpleCrypterRoundTrips()
        {
            const string key = "0123456789abcdef0123456789abcdef";
            const string iv = "0123456789abcdef";

            var encrypted = SimpleCrypter.EncryptIt("Grüße\u0001 an alle", key, iv);

            Assert.Equal("Grüße an alle", SimpleCrypter.DecryptIt(encrypted, key, iv));
            // The hash is checked with Verify rather than compared directly, because each bcrypt
            // hash carries its own random salt.
            Assert.True(BCrypt.Net.BCrypt.Verify("secret", SimpleCrypter.SimpleBcryptHash("secret")));
            Assert.Equal("a &lt; b &amp; c", SimpleCrypter.XmlEscape("a < b & c"));
            Assert.Equal("a < b & c", SimpleCrypter.XmlUnescape(SimpleCrypter.XmlEscape("a < b & c")));
        }

        [Fact]
        public void StandardParametersNeedAnAppId()
        {
            var param = new Dictionary<string, string>();
            // A null app and an AppId of only whitespace are both refused with ArgumentException.
            // The same dictionary is then reused for a valid app.
            Assert.Throws<ArgumentException>(() => Api.GarmeTo.AddStandartParamter(ref param, null, null));
            Assert.Throws<ArgumentException>(() =>
                Api.GarmeTo.AddStandartParamter(ref param, new AppInformation {AppId = " "}, null));

            var appInformation = new AppInformation {AppId = "garmeto-demo", Version = "2.5", Features = {TipScreen = true}};
            // Expected result: appId and version are copied, affiliate is left out when it is
            // null, each feature is added as True or False text, and the culture's name becomes
            // lang.
            Api.GarmeTo.AddStandartParamter(ref param, appInformation, new System.Globalization.CultureInfo("de-DE"));

            Assert.Equal("garmeto-demo", param["appId"]);
            Assert.Equal("2.5", param["version"]);
            Assert.False(param.ContainsKey("affiliate"));
            Assert.Equal("True", param["feat_tip"]);
            Assert.Equal("False", param["feat_adv"]);
            Assert.Equal("de-DE", param["lang"]);
        }

        [Fact]
        public void CreateVersionReadsTheAppVersion()
        {
            // The third part of "2.5.1" is dropped, which gives 2.5 followed by the affiliate.
            var version = RegistrationApi.CreateVersion(new AppInformation {Version = "2.5.1", Affiliate = "aff"});

            Assert.Equal("2.5 - aff", version.ToString());
            // InstallationTime is the moment of the call, so the test can only check that it is
            // recent.
            Assert.True(DateTime.Now - version.InstallationTime < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void SystemIdDependsOnTheUser()
        {
            var user = new User();

            // The id must be 32 lowercase hex digits. It must stay the same for one User object
            // and differ for a second empty User.
            var systemId = AuthenticationApi.GetSystemId(user);

            Assert.Matches("^[0-9a-f]{32}$", systemId);
            Assert.Equal(systemId, AuthenticationApi.GetSystemId(user));
            Assert.NotEqual(systemId, AuthenticationApi.GetSystemId(new User()));
        }
    }
}
