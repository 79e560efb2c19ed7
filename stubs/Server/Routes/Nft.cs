// Stand-in backend: NFT details (MWS api/v1/user/nft, field nft_id) and which of an environment's NFTs the
// signed-in account owns (MWS api/v1/user/nft/ownership). Data: data/env/nfts.json ("nfts" with file
// URLs under "{base}/", "owners" mapping an account uuid to the nft_ids it owns).
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        /// <summary>The NFT with the asked nft_id (its metadata as one object); result false if unknown. NFTSingleAsker asks with a GET (its default verb).</summary>
        [Route("POST", "/api/v1/user/nft")]
        [Route("GET", "/api/v1/user/nft")]
        private Response NftDetails(Request r)
        {
            var nft = Json("env/nfts.json")["nfts"].AsArray().FirstOrDefault(n => (string)n["nft_id"] == r["nft_id"]);
            if (nft == null)
            {
                return Response.Failure("Unknown NFT " + r["nft_id"]);
            }
            return Response.Json(new JsonObject { ["result"] = true, ["nft"] = WithBase(nft), ["message"] = "" });
        }

        /// <summary>
        /// For each id of nft_ids (comma separated), whether the account of the Authorization token owns it;
        /// a request without a known token owns nothing.
        /// </summary>
        [Route("POST", "/api/v1/user/nft/ownership")]
        private Response NftOwnership(Request r)
        {
            var user = UserByToken(r.Header("Authorization"));
            var owned = user == null ? null : Json("env/nfts.json")["owners"]?[(string)user["uuid"]]?.AsArray();
            var answer = new JsonArray();
            foreach (string id in (r["nft_ids"] ?? "").Split(',').Where(i => i != ""))
            {
                answer.Add(new JsonObject { ["nft_id"] = id, ["is_owner"] = owned != null && owned.Any(o => (string)o == id) });
            }
            return Response.Json(new JsonObject { ["result"] = user != null, ["nfts"] = answer, ["message"] = user == null ? "Not signed in" : "" });
        }
    }
}
