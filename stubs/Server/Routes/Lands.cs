// Stand-in backend: land parcels (MWS api/v1/app/land, field hex_id: the parcel, its owner and its scans), the
// builder projects published on a land (MWS api/v1/builder/project/land/{hexId}), the media of their builder
// files (/lands/files/). Data: data/lands/lands.json (owner and mapper uuids of
// data/users.json) and data/lands/files/; "{base}/" in them stands for this server's base URL.
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        private JsonObject LandByHex(string hexId)
        {
            return (JsonObject)Json("lands/lands.json")["lands"].AsArray().FirstOrDefault(l => (string)l["hex_id"] == hexId);
        }

        /// <summary>The public profile of the user of users.json with this uuid, or null.</summary>
        private JsonObject PublicUser(string uuid)
        {
            var user = UserById(uuid);
            return user == null ? null : PublicUser(user);
        }

        /// <summary>
        /// The parcel with the asked hex_id: its owner's profile, user_perspective 1 when the Authorization
        /// token's account owns it, and its scans with their mappers; 404 if unknown.
        /// </summary>
        [Route("GET", "/api/v1/app/land")]
        private Response Land(Request r)
        {
            var land = LandByHex(r["hex_id"]);
            if (land == null)
            {
                return Response.Failure("No land with hex id " + r["hex_id"], 404);
            }
            var answer = (JsonObject)WithBase(land);
            string owner = (string)answer["owner_uuid"];
            answer.Remove("owner_uuid");
            answer.Remove("project_publications");
            answer["user"] = PublicUser(owner);
            var caller = UserByToken(r.Header("Authorization"));
            answer["user_perspective"] = caller != null && (string)caller["uuid"] == owner ? 1 : 0;
            foreach (JsonObject scan in answer["mappings"].AsArray())
            {
                scan["user_mapper"] = PublicUser((string)scan["mapper_uuid"]);
                scan.Remove("mapper_uuid");
                scan["hex_id"] = (string)answer["hex_id"];
                scan["sentence_id"] = (string)answer["sentence_id"];
            }
            answer["result"] = true;
            answer["message"] = "";
            return Response.Json(answer);
        }

        /// <summary>The builder projects published on the land; result false with a message for an unknown hex.</summary>
        [Route("POST", "/api/v1/builder/project/land/{hexId}")]
        private Response BuilderProjectsOfLand(Request r)
        {
            var land = LandByHex(r["hexId"]);
            if (land == null)
            {
                return Response.Failure("No land with hex id " + r["hexId"]);
            }
            return Response.Json(new JsonObject
            {
                ["result"] = true, ["message"] = "",
                ["project_publications"] = WithBase(land["project_publications"])
            });
        }

        /// <summary>A file of data/lands/files; a .selderex builder file is sent with its URLs on this server.</summary>
        [Route("GET", "/lands/files/{*rest}")]
        private Response LandFile(Request r)
        {
            return DataFile("lands/files", r["rest"]);
        }
    }
}
