// Stand-in backend: app information ("info"), the maintenance notice and land statistics (MWS
// api/v1/stats/increment), from data/info.json, data/maintenance.json and data/stats.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        /// <summary>
        /// The current UTC time, the network settings of info.json (ping and inference paths made absolute
        /// on this server) and force_gps_ban when latitude/longitude fall inside a banned area.
        /// </summary>
        [Route("*", "/info")]
        private Response Info(Request r)
        {
            var data = Json("info.json");
            var web = data["web_data"].DeepClone().AsObject();
            web["ping_activity_url"] = AbsoluteUrl((string)web["ping_activity_path"]);
            web.Remove("ping_activity_path");
            var m2e = data["map_to_earn"].DeepClone().AsObject();
            m2e["inference_url"] = AbsoluteUrl((string)m2e["inference_path"]);
            m2e.Remove("inference_path");
            bool ban = false;
            if (double.TryParse(r["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                && double.TryParse(r["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lon))
            {
                foreach (var area in data["gps_ban_areas"].AsArray())
                {
                    ban |= lat >= (double)area["min_lat"] && lat <= (double)area["max_lat"] && lon >= (double)area["min_lon"] && lon <= (double)area["max_lon"];
                }
            }
            return Response.Json(new JsonObject
            {
                ["datetime_utc"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                ["force_gps_ban"] = ban,
                ["web_data"] = web,
                ["map_to_earn"] = m2e
            });
        }

        /// <summary>The answer to the ping URL that "info" hands out.</summary>
        [Route("*", "/ping")]
        private Response Ping(Request r)
        {
            return Response.Json(new JsonObject { ["result"] = true, ["datetime_utc"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) });
        }

        /// <summary>maintenanceType 1 with the notice in the asked language while maintenance.json is active, else 0.</summary>
        [Route("*", "/maintenance")]
        private Response Maintenance(Request r)
        {
            var data = Json("maintenance.json");
            bool active = (bool)data["active"];
            return Response.Json(new JsonObject
            {
                ["maintenanceType"] = active ? "1" : "0",
                ["text"] = active ? Localized(data["text"], r["language"]) : ""
            });
        }

        /// <summary>
        /// Counts a stat of stats.json for a land of stats.json, asked by an account (auth_type "oauth",
        /// auth_value its token) or a device (auth_type "device", auth_value its id); result false otherwise.
        /// </summary>
        [Route("POST", "/api/v1/stats/increment")]
        private Response StatsIncrement(Request r)
        {
            var data = Json("stats.json");
            string authType = (r["auth_type"] ?? "").ToLowerInvariant();
            bool authOk = (authType == "oauth" && UserByToken(r["auth_value"]) != null) || (authType == "device" && !string.IsNullOrEmpty(r["auth_value"]));
            bool known = Contains(data["stats"], r["stat"]) && Contains(data["lands"], r["land_hex_id"]);
            if (!authOk || !known)
            {
                return Response.Json(new JsonObject { ["result"] = false });
            }
            var counters = State("land_stats", () => new Dictionary<string, int>());
            string key = r["land_hex_id"] + "/" + r["stat"];
            counters[key] = (counters.TryGetValue(key, out int n) ? n : 0) + 1;
            return Response.Json(new JsonObject { ["result"] = true, ["count"] = counters[key] });
        }

        private static bool Contains(JsonNode list, string value)
        {
            foreach (var item in list.AsArray())
            {
                if ((string)item == value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
