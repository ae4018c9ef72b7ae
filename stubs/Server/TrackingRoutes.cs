// Stand-in for the game's tracking server (tracking.example), a route set of the game's servers stand-in.
// Reports posted as a form to /v1/{table} (the queued skill and prop reports and the direct
// Login, UserInfo, Pay and CoinItem ones) are kept in Reports and answered "SUCCESS"; while
// RefuseReports is set, or without a form, they are answered "FAIL". PayReissue answers
// {"Reissue":"gem.N,coin.N"} with the payments waiting in PendingReissues, once, then empties it.
using System.Collections.Generic;
using System.Text.Json;

namespace ServerStandIn
{
    public partial class GameServers
    {
        /// <summary>Payments to reissue to the player on the next PayReissue, e.g. "gem.50" or "coin.2000".</summary>
        public readonly List<string> PendingReissues = new List<string>();

        /// <summary>While set, every report is refused.</summary>
        public bool RefuseReports;

        /// <summary>Every accepted report: "table: form text", in order.</summary>
        public readonly List<string> Reports = new List<string>();

        partial void TrackingRoutes()
        {
            foreach (var table in new[] { "skill", "prop", "Login", "UserInfo", "Pay", "CoinItem" })
            {
                Route("tracking.example", "/v1/" + table, r => Report(table, r));
            }
            Route("tracking.example", "/PayReissue", r =>
            {
                string reissue;
                lock (PendingReissues)
                {
                    reissue = PendingReissues.Count > 0 ? string.Join(",", PendingReissues) : null;
                    PendingReissues.Clear();
                }
                return Response.Text(JsonSerializer.Serialize(new Dictionary<string, string> { { "Reissue", reissue } }));
            });
        }

        private Response Report(string table, Request request)
        {
            if (RefuseReports || request.Method != "POST" || request.Body.Length == 0)
            {
                return Response.Text("FAIL");
            }
            lock (Reports)
                Reports.Add(table + ": " + request.BodyText);
            return Response.Text("SUCCESS");
        }
    }
}
