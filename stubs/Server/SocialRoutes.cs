// Stand-in for the score and binding server (scorecenter.example) and the rank upload and download
// stores (storage.example, blobstore.example), a route set of the game's servers stand-in. State is
// kept in memory for the servers' life. The score center logs in a Facebook access token that the
// sign-in stand-in issued (POST /login/facebook {"access_token"} -> {"authenticationToken"}); its
// other routes take that token in X-ZUMO-AUTH (401 without). A binding ties a user to a save's
// DataId and reads [{"DataId","user":{"userId","name"}}]. The upload store keeps "score@time" (the
// body less its 16-byte checksum) under the user id; the download store answers it, or an empty
// text for a user with no score. The https avatar URL cannot reach this plain-HTTP server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Web;

namespace ServerStandIn
{
    public partial class GameServers
    {
        private readonly Dictionary<string, FacebookSignIn.User> sessions = new Dictionary<string, FacebookSignIn.User>();
        private readonly Dictionary<FacebookSignIn.User, string> bindings = new Dictionary<FacebookSignIn.User, string>();

        /// <summary>The rank store: user id -> "score@yyyy-MM-dd HH:mm:ss" as last uploaded.</summary>
        public readonly Dictionary<string, string> RankStore = new Dictionary<string, string>();

        partial void SocialRoutes()
        {
            Route("scorecenter.example", "/login/facebook", r =>
            {
                var user = FacebookSignIn.FindUser(JsonDocument.Parse(r.Body).RootElement.GetProperty("access_token").GetString());
                if (user == null)
                    return Response.Text("Unauthorized", 401);
                string token = Guid.NewGuid().ToString("N");
                lock (sessions) sessions[token] = user;
                return AsJson(new { authenticationToken = token, user = new { userId = "facebook:" + user.Id } });
            });
            Route("scorecenter.example", "/binding/v1.0/me", r => Signed(r, user => AsJson(Bindings(b => b.Key == user))));
            Route("scorecenter.example", "/binding/v1.0/", r => Signed(r, user =>
            {
                if (r.Method == "GET")
                {
                    var dataIds = (HttpUtility.ParseQueryString(r.Url.Query)["dataids"] ?? string.Empty).Split(',');
                    return AsJson(Bindings(b => dataIds.Contains(b.Value)));
                }
                JsonElement dataId;
                if (!JsonDocument.Parse(r.Body).RootElement.TryGetProperty("DataId", out dataId))
                    return Response.Text("DataId missing", 400);
                lock (bindings) bindings[user] = dataId.GetString();
                return AsJson(Bindings(b => b.Key == user)[0]);
            }));
            Route("scorecenter.example", "/rank/v1.0/", r => Signed(r, user =>
            {
                var score = JsonSerializer.Deserialize<Dictionary<string, string>>(r.BodyText);
                return AsJson(new { userId = "facebook:" + user.Id, playerName = user.Name, score = float.Parse(score["score"], CultureInfo.InvariantCulture), region = score["region"], platform = score["platform"] });
            }));
            Route("storage.example", "/v2/*/rank/*", r =>
            {
                lock (RankStore) RankStore[r.Url.Segments.Last()] = Encoding.UTF8.GetString(r.Body, 0, Math.Max(0, r.Body.Length - 16));
                return Response.Text("OK");
            });
            Route("blobstore.example", "/*/rank/*", r =>
            {
                string score;
                lock (RankStore) RankStore.TryGetValue(r.Url.Segments.Last(), out score);
                return Response.Text(score ?? string.Empty);
            });
        }

        private Response Signed(Request r, Func<FacebookSignIn.User, Response> handler)
        {
            string token;
            FacebookSignIn.User user = null;
            if (r.Headers.TryGetValue("X-ZUMO-AUTH", out token))
                lock (sessions) sessions.TryGetValue(token, out user);
            return user == null ? Response.Text("Unauthorized", 401) : handler(user);
        }

        private List<object> Bindings(Func<KeyValuePair<FacebookSignIn.User, string>, bool> which)
        {
            lock (bindings)
                return bindings.Where(which).Select(b => (object)new { DataId = b.Value, user = new { userId = "facebook:" + b.Key.Id, name = b.Key.Name } }).ToList();
        }

        private static Response AsJson(object value)
        {
            return new Response { ContentType = "application/json", Body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value)) };
        }
    }
}
