// Stand-in backend: the asset host for bundles, images and other files under the data folder's assets/, and an
// echo endpoint that answers any method with what it received (query, form fields, files, body, headers), so a
// client can check the form, JSON body or file it sent.
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        /// <summary>A file under data/assets/ (GET or HEAD), 404 when missing.</summary>
        [Route("GET", "/assets/{*path}")]
        [Route("HEAD", "/assets/{*path}")]
        private Response Asset(Request request)
        {
            string full = FileUnder("assets", request.RouteValues["path"]);
            if (full == null)
            {
                return Response.Failure("Not found: " + request.Path, 404);
            }
            return Response.File(full);
        }

        /// <summary>Any method: the request as JSON (method, path, query, form, files with name/type/size, body text, content type, headers).</summary>
        [Route("*", "/echo/{*rest}")]
        [Route("*", "/echo")]
        private Response Echo(Request request)
        {
            var files = new JsonObject();
            foreach (var file in request.Files)
            {
                files[file.Key] = new JsonObject
                {
                    ["fileName"] = file.Value.FileName,
                    ["contentType"] = file.Value.ContentType,
                    ["size"] = file.Value.Data.Length,
                    ["text"] = System.Text.Encoding.UTF8.GetString(file.Value.Data)
                };
            }
            return Response.Json(new JsonObject
            {
                ["method"] = request.Method,
                ["path"] = request.Path,
                ["query"] = ToJson(request.Query),
                ["form"] = ToJson(request.Form),
                ["files"] = files,
                ["contentType"] = request.ContentType,
                ["body"] = request.BodyText,
                ["bodySize"] = request.Body.Length,
                ["headers"] = ToJson(request.Headers)
            });
        }

        private static JsonObject ToJson(System.Collections.Generic.Dictionary<string, string> values)
        {
            var o = new JsonObject();
            foreach (var pair in values)
            {
                o[pair.Key] = pair.Value;
            }
            return o;
        }
    }
}
