// Stand-in backend: accounts (PWS user/*, users): log-in by e-mail, token, sign-in provider, wallet or as a
// guest; profile, profile completion and pairing, terms, balance, look-up by ids, marketplace tokens,
// cheat reports. Accounts come from data/users.json and change in memory while the server runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class BackendServer
    {
        private static readonly string[] Socials = { "facebook", "wechat", "apple", "google" };

        private JsonArray Users { get { return (JsonArray)Json("users.json")["users"]; } }

        private string UserMessage(string key, Request r)
        {
            return Localized(Json("users.json")["messages"]?[key], r["language"]);
        }

        private JsonObject FindUser(Func<JsonObject, bool> match)
        {
            return Users.OfType<JsonObject>().FirstOrDefault(match);
        }

        /// <summary>The account a token was issued to (log-in token), or null.</summary>
        public JsonObject UserByToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            return FindUser(u => ((JsonArray)u["tokens"]).Any(t => (string)t == token));
        }

        private JsonObject UserById(string uuid)
        {
            return FindUser(u => (string)u["uuid"] == uuid);
        }

        /// <summary>The account of the request's Authorization header, else of its "oauth" field.</summary>
        private JsonObject Caller(Request r)
        {
            return UserByToken(r.Header("Authorization")) ?? UserByToken(r["oauth"]);
        }

        private static string NewToken(JsonObject user)
        {
            string token = "tok-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
            ((JsonArray)user["tokens"]).Add(token);
            return token;
        }

        private static string Md5Hex(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>A password matches as typed or as the lower-case hex MD5 the app sends for it.</summary>
        private static bool PasswordMatches(JsonObject user, string sent)
        {
            string stored = (string)user["password"];
            return !string.IsNullOrEmpty(stored) && !string.IsNullOrEmpty(sent) && (sent == stored || sent == Md5Hex(stored));
        }

        private JsonObject NewUser(string publicName, string deviceId, bool guest)
        {
            var user = new JsonObject
            {
                ["uuid"] = Guid.NewGuid().ToString(),
                ["username"] = "",
                ["public_name"] = publicName,
                ["email"] = "",
                ["password"] = "",
                ["tokens"] = new JsonArray(),
                ["user_pic_url"] = "",
                ["beta_tester"] = 0,
                ["has_complete_account"] = !guest,
                ["is_tmp"] = guest,
                ["device_id"] = deviceId ?? "",
                ["balance"] = 0.0,
                ["selderex_balance"] = 0.0,
                ["treasure_balance"] = 0.0,
                ["socials"] = new JsonObject(),
                ["public_address"] = "",
                ["terms"] = new JsonObject(),
                ["linked_profiles"] = new JsonArray()
            };
            Users.Add(user);
            return user;
        }

        private string AbsoluteUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || url.Contains("://"))
            {
                return url ?? "";
            }
            return (BaseUrl ?? "http://127.0.0.1/") + url.TrimStart('/');
        }

        private static int Terms(JsonObject user, int type)
        {
            var v = user["terms"]?[type.ToString()];
            return v == null ? 0 : (int)v;
        }

        /// <summary>The public part of an account (look-ups by id).</summary>
        private JsonObject PublicUser(JsonObject u)
        {
            string pic = AbsoluteUrl((string)u["user_pic_url"]);
            var o = new JsonObject
            {
                ["uuid"] = (string)u["uuid"],
                ["username"] = (string)u["username"],
                ["public_name"] = (string)u["public_name"],
                ["user_pic_url"] = pic,
                ["is_profile_pic_nft"] = false
            };
            if (pic.Length > 0)
            {
                o["profile_pic_urls"] = new JsonObject
                {
                    ["default"] = pic,
                    ["thumb"] = pic + "?size=thumb",
                    ["small"] = pic + "?size=small",
                    ["medium"] = pic + "?size=medium",
                    ["large"] = pic
                };
            }
            return o;
        }

        /// <summary>The account as its owner sees it (log-in, profile).</summary>
        private JsonObject ProfileUser(JsonObject u)
        {
            var o = PublicUser(u);
            o["first_name"] = (string)u["first_name"] ?? "";
            o["last_name"] = (string)u["last_name"] ?? "";
            o["email"] = (string)u["email"];
            o["beta_tester"] = (int)u["beta_tester"];
            string address = (string)u["public_address"] ?? "";
            o["has_been_paired"] = address.Length > 0 ? "true" : "false";
            o["public_address"] = address;
            o["has_complete_account"] = (bool)u["has_complete_account"] ? "true" : "false";
            o["is_tmp"] = (bool)u["is_tmp"] ? "true" : "false";
            o["device_id"] = (string)u["device_id"];
            AddBalances(u, o);
            foreach (var s in Socials)
            {
                o["has_" + s] = u["socials"]?[s] != null;
            }
            o["are_accepted_terms"] = Terms(u, 0) > 0;
            o["terms_app_login"] = Terms(u, 0).ToString();
            o["terms_mapping"] = Terms(u, 1).ToString();
            return o;
        }

        /// <summary>Adds the account's three balances, as the text of their numbers.</summary>
        private static JsonObject AddBalances(JsonObject u, JsonObject into)
        {
            foreach (var key in new[] { "balance", "selderex_balance", "treasure_balance" })
            {
                into[key] = ((double)u[key]).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return into;
        }

        /// <summary>The log-in answer: the account with a new token, then its linked profiles with theirs.</summary>
        private Response LoginAnswer(JsonObject user, string message = "")
        {
            var otherOauth = new JsonArray();
            var otherUsers = new JsonArray();
            foreach (var id in ((JsonArray)user["linked_profiles"]).Select(n => (string)n))
            {
                var linked = UserById(id);
                if (linked != null)
                {
                    otherOauth.Add(NewToken(linked));
                    otherUsers.Add(ProfileUser(linked));
                }
            }
            var answer = new JsonObject
            {
                ["result"] = true,
                ["oauth"] = NewToken(user),
                ["other_oauth"] = otherOauth,
                ["user"] = ProfileUser(user),
                ["message"] = message
            };
            if (otherUsers.Count > 0)
            {
                answer["other_users"] = otherUsers;
            }
            return Response.Json(answer);
        }

        private Response Error(int status, string errorCode, string error, string message)
        {
            return Response.Json(new JsonObject { ["result"] = false, ["error"] = error, ["error_code"] = errorCode, ["message"] = message }, status);
        }

        /// <summary>Token made by the sign-in provider stand-in for an account: "&lt;provider&gt;:&lt;account&gt;".</summary>
        private static string ProviderAccount(string provider, string oauth)
        {
            string prefix = provider + ":";
            return oauth != null && oauth.StartsWith(prefix, StringComparison.Ordinal) && oauth.Length > prefix.Length ? oauth.Substring(prefix.Length) : null;
        }

        /// <summary>The signature the wallet stand-in makes of a nonce: hex SHA-256 of "address:nonce".</summary>
        public static string WalletSignature(string address, string nonce)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(address.ToLowerInvariant() + ":" + nonce))).ToLowerInvariant();
        }

        [Route("POST", "/user/auth/login")]
        private Response Login(Request r)
        {
            string provider = (r["oauth_provider"] ?? "").ToLowerInvariant();
            string tempName = r["temp_public_name"];
            JsonObject user;
            switch (provider)
            {
                case "nologin":
                    // a guest keeps its account on the same device
                    string device = r["device_id"] ?? "";
                    user = FindUser(u => (bool)u["is_tmp"] && device.Length > 0 && (string)u["device_id"] == device)
                        ?? NewUser(string.IsNullOrEmpty(tempName) ? "Guest " + Guid.NewGuid().ToString("N").Substring(0, 5) : tempName, device, true);
                    break;
                case "selderex":
                    user = UserByToken(r["oauth"]);
                    if (user == null)
                    {
                        return Error(401, "401", "invalid_token", UserMessage("invalid_token", r));
                    }
                    break;
                case "email":
                    string email = (r["email"] ?? "").Trim();
                    user = FindUser(u => string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase) && email.Length > 0);
                    if (user == null)
                    {
                        return Error(404, "404", "unknown_email", UserMessage("unknown_email", r));
                    }
                    if (!PasswordMatches(user, r["password"]))
                    {
                        return Error(401, "401", "wrong_password", UserMessage("wrong_password", r));
                    }
                    break;
                case "metamask":
                    string address = (r["public_address"] ?? "").ToLowerInvariant();
                    if (address.Length == 0 || string.IsNullOrEmpty(r["nonce"]) || r["signed_nonce"] != WalletSignature(address, r["nonce"]))
                    {
                        return Error(401, "401", "invalid_signature", UserMessage("invalid_provider_token", r));
                    }
                    user = FindUser(u => ((string)u["public_address"] ?? "").ToLowerInvariant() == address) ?? NewUser(address.Substring(0, Math.Min(10, address.Length)), r["device_id"], false);
                    user["public_address"] = address;
                    break;
                default:
                    if (Array.IndexOf(Socials, provider) < 0)
                    {
                        return Error(400, "400", "unknown_provider", "Unknown oauth_provider: " + provider);
                    }
                    string account = ProviderAccount(provider, r["oauth"]);
                    if (account == null)
                    {
                        return Error(401, "401", "invalid_provider_token", UserMessage("invalid_provider_token", r));
                    }
                    user = FindUser(u => (string)u["socials"]?[provider] == account);
                    if (user == null)
                    {
                        // a guest signing in with a provider becomes that account; else a new account
                        var guest = UserById(r["pairing_user_uuid"]);
                        user = guest != null && (bool)guest["is_tmp"] ? guest : NewUser(string.IsNullOrEmpty(r["public_name"]) ? account : r["public_name"], r["device_id"], false);
                        user["socials"][provider] = account;
                        user["is_tmp"] = false;
                        user["has_complete_account"] = true;
                        if (!string.IsNullOrEmpty(r["email"]) && string.IsNullOrEmpty((string)user["email"]))
                        {
                            user["email"] = r["email"];
                        }
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(tempName) && (bool)user["is_tmp"])
            {
                user["public_name"] = tempName;
            }
            return LoginAnswer(user);
        }

        [Route("*", "/user/profile")]
        private Response Profile(Request r)
        {
            var user = Caller(r);
            if (user == null)
            {
                return Response.Failure(UserMessage("not_logged", r));
            }
            return Response.Json(new JsonObject { ["result"] = true, ["user"] = ProfileUser(user), ["message"] = "" });
        }

        [Route("*", "/users")]
        private Response UsersByIds(Request r)
        {
            var ids = (r["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (ids.Length == 0)
            {
                return Response.Failure("ids missing");
            }
            var list = new JsonArray();
            foreach (var id in ids)
            {
                var user = UserById(id);
                if (user != null)
                {
                    list.Add(PublicUser(user));
                }
            }
            return Response.Json(new JsonObject { ["result"] = true, ["users"] = list, ["message"] = "" });
        }

        /// <summary>
        /// username_password: a guest (oauth) gets username, e-mail and password (all needed, username and
        /// e-mail unused elsewhere). social: the provider account (oauth "&lt;provider&gt;:&lt;account&gt;") is paired
        /// to the caller (Authorization) or to user_pair_uuid; result_code 3 when another profile has it
        /// (hard_mode moves it), 4 past max_paired_socials.
        /// </summary>
        [Route("POST", "/user/auth/complete_profile")]
        private Response CompleteProfile(Request r)
        {
            string mode = (r["complete_mode"] ?? "").ToLowerInvariant();
            var answer = new JsonObject { ["result"] = false, ["result_code"] = 2 };
            JsonObject user;
            if (mode == "username_password")
            {
                user = UserByToken(r["oauth"]);
                string username = (r["username"] ?? "").Trim(), email = (r["email"] ?? "").Trim(), password = r["password"] ?? "";
                if (user == null)
                {
                    answer["message"] = UserMessage("not_logged", r);
                }
                else if (username.Length == 0 || email.Length == 0 || password.Length == 0)
                {
                    answer["message"] = UserMessage("missing_fields", r);
                }
                else if (FindUser(u => u != user && string.Equals((string)u["username"], username, StringComparison.OrdinalIgnoreCase)) != null)
                {
                    answer["message"] = UserMessage("username_taken", r);
                }
                else if (FindUser(u => u != user && string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase)) != null)
                {
                    answer["message"] = UserMessage("email_taken", r);
                }
                else
                {
                    user["username"] = username;
                    user["email"] = email;
                    user["password"] = password;
                    user["is_tmp"] = false;
                    user["has_complete_account"] = true;
                    return Completed(user, UserMessage("profile_completed", r));
                }
                return Response.Json(answer);
            }
            if (mode != "social")
            {
                answer["message"] = "Unknown complete_mode: " + mode;
                return Response.Json(answer, 400);
            }
            string provider = (r["oauth_provider"] ?? "").ToLowerInvariant();
            string account = ProviderAccount(provider, r["oauth"]);
            user = UserById(r["user_pair_uuid"]) ?? UserByToken(r.Header("Authorization"));
            if (account == null || user == null)
            {
                answer["message"] = UserMessage(account == null ? "invalid_provider_token" : "not_logged", r);
                return Response.Json(answer);
            }
            var owner = FindUser(u => (string)u["socials"]?[provider] == account);
            bool hard = string.Equals(r["hard_mode"], "true", StringComparison.OrdinalIgnoreCase);
            if (owner != null && owner != user)
            {
                if (!hard)
                {
                    answer["result_code"] = 3;
                    answer["message"] = UserMessage("already_paired", r);
                    return Response.Json(answer);
                }
                ((JsonObject)owner["socials"]).Remove(provider);
            }
            var socials = (JsonObject)user["socials"];
            if (owner != user && socials.Count >= (int)Json("users.json")["max_paired_socials"])
            {
                answer["result_code"] = 4;
                answer["message"] = UserMessage("too_many_accounts", r);
                return Response.Json(answer);
            }
            socials[provider] = account;
            user["is_tmp"] = false;
            user["has_complete_account"] = true;
            return Completed(user, "");
        }

        private Response Completed(JsonObject user, string message)
        {
            return Response.Json(new JsonObject
            {
                ["result"] = true,
                ["result_code"] = 1,
                ["oauth"] = NewToken(user),
                ["other_oauths"] = new JsonArray(),
                ["user"] = ProfileUser(user),
                ["message"] = message
            });
        }

        /// <summary>Records the accepted version of a terms type (0 app log-in, 1 mapping); refusing clears it.</summary>
        [Route("POST", "/user/terms/accept")]
        private Response AcceptTerms(Request r)
        {
            var user = Caller(r);
            if (user == null)
            {
                return Response.Failure(UserMessage("not_logged", r));
            }
            if (!int.TryParse(r["terms_type"], out int type) || type < 0 || type > 1)
            {
                return Response.Failure("Unknown terms_type");
            }
            bool accepted = string.Equals(r["accepted"], "true", StringComparison.OrdinalIgnoreCase);
            double.TryParse(r["terms_version"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double version);
            user["terms"][type.ToString()] = accepted ? Math.Max(1, (int)Math.Ceiling(version)) : 0;
            return Response.Json(new JsonObject { ["result"] = true, ["message"] = "" });
        }

        [Route("*", "/user/balance")]
        private Response Balance(Request r)
        {
            var user = Caller(r);
            if (user == null)
            {
                return Error(401, "401", "invalid_token", UserMessage("invalid_token", r));
            }
            return Response.Json(AddBalances(user, new JsonObject()));
        }

        /// <summary>A one-use marketplace token for the caller (kept until api/v1/authentication/login-token takes it).</summary>
        [Route("*", "/user/marketplace_auth_token")]
        private Response MarketplaceAuthToken(Request r)
        {
            var user = Caller(r);
            if (user == null || (bool)user["is_tmp"])
            {
                return Response.Json(new JsonObject { ["message"] = UserMessage("not_logged", r) });
            }
            string token = "mkt-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(10)).ToLowerInvariant();
            State("marketplace_tokens", () => new Dictionary<string, string>())[token] = (string)user["uuid"];
            return Response.Json(new JsonObject { ["auth_token"] = token });
        }

        [Route("*", "/api/v1/authentication/login-token")]
        private Response MarketplaceLoginToken(Request r)
        {
            var tokens = State("marketplace_tokens", () => new Dictionary<string, string>());
            string token = r["token"] ?? "";
            if (!tokens.TryGetValue(token, out string uuid))
            {
                return Response.Json(new JsonObject { ["result"] = "false", ["errors"] = new JsonArray(new JsonObject { ["message"] = "Invalid or used login token" }) });
            }
            tokens.Remove(token);
            return Response.Json(new JsonObject { ["result"] = "true", ["token"] = NewToken(UserById(uuid)), ["user_uuid"] = uuid });
        }

        /// <summary>Cheat reports: user_uuid of an account and cheating_type 1-3.</summary>
        [Route("POST", "/user/barone")]
        private Response Barone(Request r)
        {
            var user = UserById(r["user_uuid"]);
            bool ok = user != null && int.TryParse(r["cheating_type"], out int type) && type >= 1 && type <= 3;
            if (ok)
            {
                State("barone_reports", () => new List<string>()).Add((string)user["uuid"] + ":" + r["cheating_type"] + ":" + r["description"]);
            }
            return Response.Json(new JsonObject { ["result"] = ok });
        }
    }
}
