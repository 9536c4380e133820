// Stand-in for the vendor's key webserver (a licence, sign-in and ad service), which can't be had here.
// It serves index.php on loopback and computes each answer from the request and its data file (keyserver.json)
// in the JSON that the client reads: code, method, data, errormsg; isEnabled alone answers a bare true / false.
// Activation is a licence check: this stand-in always refuses it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace KeyServer
{
    public class Server
    {
        private readonly JsonNode _data;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();

        public Server(string dataFile, int port)
        {
            _data = JsonNode.Parse(File.ReadAllText(dataFile));
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.Url.AbsolutePath != "/index.php")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            var parameters = HttpUtility.ParseQueryString(request.Url.Query);
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                parameters.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }
            var body = Encoding.UTF8.GetBytes(Handle(parameters));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private string Handle(NameValueCollection request)
        {
            var method = request["method"];
            if (method == "isEnabled")
            {
                return ((JsonArray) _data["subscribers"]).Any(s => (string) s == request["email"]) ? "true" : "false";
            }
            var (code, data, error) = Compute(method, request);
            return new JsonObject {["code"] = code, ["method"] = method, ["data"] = data, ["errormsg"] = error}
                .ToJsonString();
        }

        private (int, JsonNode, string) Compute(string method, NameValueCollection request)
        {
            var apiMethod = request["apimethod"];
            return method switch
            {
                "productInfo" => ProductInfo(request["appId"]),
                "callProductAPIFunction" when apiMethod == "getAdvertisement" =>
                    Advertisements(request["width"], request["height"]),
                "callProductAPIFunction" when apiMethod == "informCustomer" => InformCustomer(request),
                "insertActivationRequest" => InsertActivationRequest(request["email"]),
                "isActivated" => (403, null, "activation refused"),
                "loginCustomer" => LoginCustomer(request),
                "isTokenValid" => _tokens.TryGetValue(request["login"] ?? "", out var token) &&
                                  token == request["password"]
                    ? (200, null, null)
                    : (403, null, "token not valid"),
                "resetPassword" => FindAccount(request["login"], "abUserId") != null ||
                                   FindAccount(request["login"], "email") != null
                    ? (200, null, null)
                    : (403, null, "unknown login"),
                _ => (400, null, "unknown method")
            };
        }

        private (int, JsonNode, string) ProductInfo(string appId)
        {
            var product = ((JsonArray) _data["products"]).FirstOrDefault(p => (string) p["appId"] == appId);
            return product == null ? (404, null, "unknown appId") : (200, product.DeepClone(), null);
        }

        private (int, JsonNode, string) Advertisements(string width, string height)
        {
            var ads = ((JsonArray) _data["ads"])
                .Where(ad => (width == null || ad["Width"].ToString() == width) &&
                             (height == null || ad["Height"].ToString() == height))
                .Select(ad => ad.DeepClone());
            return (200, new JsonObject {["ads"] = new JsonArray(ads.ToArray())}, null);
        }

        private static (int, JsonNode, string) InformCustomer(NameValueCollection request)
        {
            Console.WriteLine("Mail to " + request["email"] + " (code " + request["code"] + "): " + request["text"]);
            return (200, null, null);
        }

        private (int, JsonNode, string) InsertActivationRequest(string email)
        {
            if (email == null || !email.Contains('@'))
            {
                return (400, null, "email not valid");
            }
            Console.WriteLine("Activation link for " + email);
            return (200, new JsonObject {["isvalid"] = true}, null);
        }

        private (int, JsonNode, string) LoginCustomer(NameValueCollection request)
        {
            var account = FindAccount(request["login"], "abUserId");
            if (account == null || (string) account["password"] != request["password"])
            {
                return (403, null, "login wrong");
            }
            if ((bool) account["blocked"])
            {
                return (506, null, "contact support");
            }
            var token = Guid.NewGuid().ToString("N");
            _tokens[request["systemId"] ?? ""] = token;
            return (200, new JsonObject {["token"] = token}, null);
        }

        private JsonNode FindAccount(string login, string field)
        {
            return ((JsonArray) _data["accounts"]).FirstOrDefault(a => (string) a[field] == login);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "keyserver.json");
            new Server(dataFile, port).Start();
            Console.WriteLine("Key server stand-in on http://127.0.0.1:" + port + "/index.php");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
