// Stand-in for the Facebook SDK for Unity (Facebook.Unity, Facebook.MiniJSON): no one is signed in
// unless the host says so; the graph answers "/me" from the stand-in's own user when signed in and
// fails as the SDK does without an access token; the payment dialog answers unpaid (cancelled).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IPayResult : IResult { }

    public class OpenGraphPaymentDialogInfo
    {
        public OpenGraphPaymentDialogInfo(string product) { Product = product; }

        public string Product { get; }
    }

    public static class FB
    {
        private static readonly Dictionary<string, object> _user = new Dictionary<string, object>
        {
            ["id"] = "10000",
            ["name"] = "Host User",
            ["picture"] = new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = "https://graph.facebook.com/10000/picture", ["width"] = 50, ["height"] = 50 } },
        };

        /// <summary>The host's side: whether the device's user has signed in.</summary>
        public static bool IsLoggedIn { get; set; }

        /// <summary>Answers a GET of "/me" with the fields asked for; anything else, or no sign-in, is an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string[] parts = (query ?? "").Split('?');
            if (!IsLoggedIn) callback(Result.Failed("An active access token must be used to query information about the current user.", 2500));
            else if (method != HttpMethod.GET || parts[0] != "/me") callback(Result.Failed("Unsupported request: " + method + " " + query, 100));
            else
            {
                string fields = parts.Skip(1).Select(p => p.Split('=')).Where(p => p[0] == "fields").Select(p => p.Last()).FirstOrDefault() ?? "name";
                var answer = new Dictionary<string, object> { ["id"] = _user["id"] };
                foreach (string field in fields.Split(',').Where(_user.ContainsKey)) answer[field] = _user[field];
                callback(new Result(null, false, JsonSerializer.Serialize(answer)));
            }
        }

        public static class Mobile
        {
            /// <summary>No purchase is made: the dialog comes back cancelled.</summary>
            public static void OpenOGPaymentDialog(OpenGraphPaymentDialogInfo info, FacebookDelegate<IPayResult> callback)
            {
                callback(new Result(null, true, "{\"cancelled\":true}"));
            }
        }

        private class Result : IGraphResult, IPayResult
        {
            public Result(string error, bool cancelled, string rawResult) { Error = error; Cancelled = cancelled; RawResult = rawResult; }

            public static Result Failed(string message, int code)
            {
                var error = new { error = new { message, type = "OAuthException", code } };
                return new Result(message, false, JsonSerializer.Serialize(error));
            }

            public string Error { get; }
            public bool Cancelled { get; }
            public string RawResult { get; }
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole numbers as long.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
