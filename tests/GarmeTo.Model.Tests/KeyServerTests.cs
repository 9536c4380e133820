/*
 * Runs the API clients end to end against the local key server. One fixture starts the server on a
 * free loopback port with keyserver.json and points the GARMETO_API environment variable at it,
 * and every test in the KeyServer collection shares that server. Expected values come from the
 * data file, such as the demo-user account and the 728x90 ad. Because the variable belongs to the
 * whole process, the closed-port test swaps it and restores it in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AbCommons;
using AbCommons.Models;
using GarmeTo.Model.Api;
using GarmeTo.Model.DataTransferObjects;
using GarmeTo.Model.DataTransferObjects.Responses;
using GarmeTo.Model.DataTransferObjects.Responses.Advertisements;
using KeyServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarmeTo.Model.Tests
{
    public class KeyServerFixture : IDisposable
    {
        private readonly Server _server;

        public KeyServerFixture()
        {
            var port = FreePort();
            _server = new Server(Path.Combine(AppContext.BaseDirectory, "keyserver.json"), port);
            _server.Start();
            // The variable is set only after Start, so the clients under test reach a server that
            // is already listening.
            Environment.SetEnvironmentVariable("GARMETO_API", "http://127.0.0.1:" + port + "/index.php");
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused port. The listener is stopped at once, so
        /// the number can go to the server, or serve as a port where nothing listens.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _server.Stop();
            // Setting null removes the variable from the process environment.
            Environment.SetEnvironmentVariable("GARMETO_API", null);
        }
    }

    /// <summary>
    /// xUnit creates one KeyServerFixture for every class marked with this collection and disposes
    /// it after the last one. Tests in one collection do not run in parallel, which the environment
    /// swap in NoAnswerFromAClosedPort depends on.
    /// </summary>
    [CollectionDefinition("KeyServer")]
    public class KeyServerCollection : ICollectionFixture<KeyServerFixture>
    {
    }

    [Collection("KeyServer")]
    public class KeyServerTests
    {
        private static readonly CultureInfo Culture = new CultureInfo("en-US");

        private static readonly AppInformation App = new AppInformation
        {
            AppId = "garmeto-demo",
            Version = "2.5",
            Affiliate = "aff"
        };

        [Fact]
        public async Task ProductInfoCarriesTheProduct()
        {
            // The result is the raw JSON text of the reply, so the product is read from its data
            // object.
            var info = JObject.Parse(await ProductInfoApi.GetProductInfo(App, Culture));

            Assert.Equal("GarmeTo Demo", info["data"]["name"].ToString());
        }

        [Fact]
        public async Task AdvertisementsOfAStoredSizeAreTyped()
        {
            // Width and height filter the stored ads. A 728x90 request must match exactly one ad
            // that holds a single image item.
            var ads = await AdvertisementApi.GetAdvertisements(App, Culture, 728, 90);

            var ad = Assert.IsType<ImageAdvertisment>(Assert.Single(Assert.Single(ads).Content));
            Assert.Equal("Get GarmeTo Tools", ad.LinkText);

            // The 300x250 ad must come back with an HTML item followed by an image item, in that
            // order.
            var mixed = Assert.Single(await AdvertisementApi.GetAdvertisements(App, Culture, 300, 250)).Content;
            Assert.Equal(new[] {typeof(HtmlAdvertisment), typeof(ImageAdvertisment)}, mixed.Select(c => c.GetType()));
            // An item that has only Showtime fits neither kind of content, so deserialising it
            // must throw.
            Assert.ThrowsAny<Exception>(() =>
                JsonConvert.DeserializeObject<Advertisement>("{\"Content\": [{\"Showtime\": 1}]}"));
        }

        [Fact]
        public async Task SendEmailIsSent()
        {
            // The server answers 200 to any informCustomer request, so this checks that the client
            // reads that answer as success.
            Assert.True(await InformCustomerApi.SendEmail("demo@example.com", App, Culture, 7, "Hello"));
        }

        [Fact]
        public async Task NewsletterKnowsItsSubscribers()
        {
            // Membership is checked against the subscribers list in the data file, so an address
            // not in that list gives false.
            Assert.True(await LiteRegistrationApi.IsUserInNewsletter("demo@example.com", App, Culture));
            Assert.False(await LiteRegistrationApi.IsUserInNewsletter("other@example.com", App, Culture));
        }

        [Fact]
        public async Task ActivationLinkIsSentButNeverActivates()
        {
            // Only AppId is set here. The returned registration's version and affiliate come from
            // App, which gives "2.5 - aff".
            var program = new DataTransferObjects.Program {AppId = App.AppId};

            var registration = await LiteRegistrationApi.SendActivationLink(
                new User {Email = "demo@example.com"}, App, Culture, program);

            Assert.Equal("2.5 - aff", registration.Version.ToString());
            Assert.False(registration.Activated);
            // An address without @ gets a 400 from the server and gives null. An empty address is
            // rejected by the client with ArgumentException, because the server would answer it
            // with 400 as well.
            Assert.Null(await LiteRegistrationApi.SendActivationLink(new User {Email = "no-at"}, App, Culture, program));
            await Assert.ThrowsAsync<ArgumentException>(() =>
                LiteRegistrationApi.SendActivationLink(new User {Email = ""}, App, Culture, program));
            // isActivated always answers 403 here, so the result is false even right after the
            // link was sent.
            Assert.False(await LiteRegistrationApi.IsApplicationActivatedForUser("demo@example.com", App, Culture));
        }

        [Fact]
        public async Task LoginKeepsAValidToken()
        {
            var user = new User {AbUserId = "demo-user"};

            // A successful login stores the issued token on the user object, and IsTokenValid
            // later sends that token back.
            Assert.Equal(LoginResult.Success, await AuthenticationApi.LoginComputer(user, "demo-pass", App, Culture));

            Assert.NotNull(user.Token);
            Assert.True(await AuthenticationApi.IsTokenValid(user));
            // A token the server did not issue must be refused.
            Assert.False(await AuthenticationApi.IsTokenValid(new User {AbUserId = "demo-user", Token = "forged"}));
        }

        [Fact]
        public async Task LoginRefusesWrongAndBlockedAccounts()
        {
            Assert.Equal(LoginResult.LoginWrong,
                await AuthenticationApi.LoginComputer(new User {AbUserId = "demo-user"}, "wrong", App, Culture));
            // blocked-user has the right password but is flagged as blocked. The server answers
            // this with code 506, which must come back as ContactSupport.
            Assert.Equal(LoginResult.ContactSupport,
                await AuthenticationApi.LoginComputer(new User {AbUserId = "blocked-user"}, "blocked-pass", App,
                    Culture));
        }

        [Fact]
        public async Task ResetPasswordNeedsAKnownLogin()
        {
            // A reset accepts a login that matches either an account's user id or its e-mail. The
            // demo address matches by e-mail, and "nobody" matches neither.
            Assert.True(await AuthenticationApi.ResetPassword("demo@example.com", App, Culture));
            Assert.False(await AuthenticationApi.ResetPassword("nobody", App, Culture));
        }

        [Fact]
        public async Task NoAnswerFromAClosedPort()
        {
            // The current address is saved so finally can restore it for the other tests that
            // share the fixture.
            var api = Environment.GetEnvironmentVariable("GARMETO_API");
            Environment.SetEnvironmentVariable("GARMETO_API",
                "http://127.0.0.1:" + KeyServerFixture.FreePort() + "/index.php");
            try
            {
                // A failed connection must come back as Later for the login, false for SendEmail
                // and null for the ads, not as an exception.
                Assert.Equal(LoginResult.Later,
                    await AuthenticationApi.LoginComputer(new User(), "demo-pass", App, Culture));
                Assert.False(await InformCustomerApi.SendEmail("demo@example.com", App, Culture));
                Assert.Null(await AdvertisementApi.GetAdvertisements(App, Culture));
            }
            finally
            {
                Environment.SetEnvironmentVariable("GARMETO_API", api);
            }
        }
    }
}
