// Stand-in backend: environments (one environment's JSON as the experiences reply holds it), their files
// (builder .glb / .selderex layout, Unity bundles), the same files under an /ipfs/ path, and the IPFS report.
// Data: data/env/environments.json and data/env/files/; "{base}/" in them stands for this server's base URL.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        /// <summary>Replaces "{base}/" with this server's base URL.</summary>
        private string WithBase(string text)
        {
            return text.Replace("{base}/", BaseUrl);
        }

        /// <summary>A copy of a data node with "{base}/" replaced by this server's base URL.</summary>
        private JsonNode WithBase(JsonNode node)
        {
            return JsonNode.Parse(WithBase(node.ToJsonString()));
        }

        /// <summary>The environment with this uuid, its file URLs on this server; result false if unknown.</summary>
        [Route("GET", "/api/v1/environment/{uuid}")]
        private Response EnvironmentByUuid(Request r)
        {
            var env = Json("env/environments.json")["environments"].AsArray().FirstOrDefault(e => (string)e["uuid"] == r["uuid"]);
            if (env == null)
            {
                return Response.Failure("Unknown environment " + r["uuid"], 404);
            }
            return Response.Json(new JsonObject { ["result"] = true, ["environment"] = WithBase(env) });
        }

        /// <summary>A file of data/env/files; a .selderex layout is sent with its URLs on this server.</summary>
        [Route("GET", "/env/files/{*rest}")]
        private Response EnvironmentFile(Request r)
        {
            return DataFile("env/files", r["rest"]);
        }

        /// <summary>An /ipfs/&lt;cid&gt;/&lt;name&gt; URL serves the file of data/env/files named by its last segment.</summary>
        [Route("GET", "/ipfs/{*rest}")]
        private Response IpfsFile(Request r)
        {
            return DataFile("env/files", Path.GetFileName(r["rest"]));
        }

        /// <summary>A file under a folder of the data folder (404 when missing); a .selderex file is sent with its URLs on this server.</summary>
        private Response DataFile(string folder, string relative)
        {
            string full = FileUnder(folder, relative);
            if (full == null)
            {
                return Response.Failure("Not found: " + relative, 404);
            }
            if (full.EndsWith(".selderex"))
            {
                return Response.Text(WithBase(System.IO.File.ReadAllText(full)), 200, "application/json");
            }
            return Response.File(full);
        }

        /// <summary>
        /// Takes the report that an environment file was fetched from IPFS: project_publication_uuid, url and
        /// file_platform are all needed, from a signed-in account; each report is kept in IpfsReports.
        /// </summary>
        [Route("POST", "/api/v1/ipfs/report")]
        private Response IpfsReport(Request r)
        {
            if (UserByToken(r.Header("Authorization")) == null)
            {
                return Response.Failure("Not signed in", 401);
            }
            var missing = new[] { "project_publication_uuid", "url", "file_platform" }.Where(k => string.IsNullOrEmpty(r[k])).ToList();
            if (missing.Count > 0)
            {
                return Response.Failure("Missing " + string.Join(", ", missing));
            }
            IpfsReports.Add(new[] { r["project_publication_uuid"], r["url"], r["file_platform"] });
            return Response.Json(new JsonObject { ["result"] = true, ["message"] = "Reported " + r["file_platform"] + " of " + r["project_publication_uuid"] });
        }

        /// <summary>The IPFS reports taken so far: {uuid, url, platform} each.</summary>
        public List<string[]> IpfsReports
        {
            get { return State("ipfs_reports", () => new List<string[]>()); }
        }
    }
}
