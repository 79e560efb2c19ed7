// Stand-in backend: the service status ("status": maintenance / forced or recommended update / message).
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        /// <summary>
        /// status.json "mode" (or os_modes[os] when mode is "none") names the one key answered: maintenance,
        /// force, recommended or independent_message, with the message in the asked language (else English).
        /// "none" answers an empty object.
        /// </summary>
        [Route("*", "/status")]
        private Response ServiceStatus(Request r)
        {
            var data = Json("status.json");
            string mode = (string)data["mode"] ?? "none";
            string os = (r["os"] ?? "").ToLowerInvariant();
            if (mode == "none" && data["os_modes"]?[os] != null)
            {
                mode = (string)data["os_modes"][os];
            }
            var answer = new JsonObject();
            if (mode != "none")
            {
                answer[mode] = new JsonObject
                {
                    ["message"] = Localized(data["messages"]?[mode], r["language"]),
                    ["url"] = (string)data["url"] ?? "null"
                };
            }
            return Response.Json(answer);
        }

        /// <summary>The entry of a {lang: text} object for a language code, else its "en" entry, else "".</summary>
        public static string Localized(JsonNode texts, string language)
        {
            if (texts == null)
            {
                return "";
            }
            string code = (language ?? "en").ToLowerInvariant();
            return (string)(texts[code] ?? texts["en"]) ?? "";
        }
    }
}
