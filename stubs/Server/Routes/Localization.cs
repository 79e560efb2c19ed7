// Stand-in backend: the language files ("localization"): which XML a brand has for a language, read from
// data/public/localization/<brand>/<lang>.xml (served as static files), with the version and time stamp
// written inside each file.
using System.IO;
using System.Text.Json.Nodes;
using System.Xml;

namespace StandInServer
{
    public partial class BackendServer
    {
        [Route("*", "/localization")]
        private Response Localization(Request r)
        {
            string brand = (r["app_brand"] ?? "").ToLowerInvariant();
            string lang = (r["lang"] ?? "").ToLowerInvariant();
            string relative = "localization/" + brand + "/" + lang + ".xml";
            string file = brand.Length == 0 || lang.Length == 0 ? null : PublicFile(relative);
            if (file == null)
            {
                return Response.Failure("No language file for " + brand + "/" + lang);
            }
            var xml = new XmlDocument();
            xml.Load(file);
            return Response.Json(new JsonObject
            {
                ["result"] = true,
                ["asset"] = new JsonObject
                {
                    ["version"] = xml.DocumentElement.GetAttribute("version"),
                    ["brand"] = brand,
                    ["lang"] = lang,
                    ["file_url"] = AbsoluteUrl(relative),
                    ["others"] = "",
                    ["updated_at"] = xml.DocumentElement["timestamp"]?.InnerText ?? ""
                },
                ["message"] = ""
            });
        }
    }
}
