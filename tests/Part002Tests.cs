using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using LorlaRo.Common;
using LorlaRo.Core;
using StandInServer;
using StandInSignIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 002_Core: the log-in gate and the app-wide managers, built as the start's CoreManagers scene
    /// (example/LoginScenes.cs) against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class Part002Tests : IDisposable
    {
        readonly BackendServer server = new BackendServer();
        readonly string url;

        public Part002Tests()
        {
            Host.Reset();
            url = server.Start();
            LoginScenes.Register(url);
        }

        public void Dispose() => server.Dispose();

        static UserManager Users => UserManager.main;
        static SimpleUserInterfaceBridge.Dialog LastDialog => SimpleUserInterfaceBridge.main.dialogs.LastOrDefault();

        /// <summary>The Login scene played until Main is active (or the frames run out).</summary>
        static bool Boot(string token = null, int frames = 300)
        {
            if (token != null) PlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, token);
            Host.LoadScene("Login");
            return Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", frames);
        }

        static void Until(Func<bool> done, int frames = 300) => Assert.True(Host.RunUntil(done, frames));

        static void EmailLogin(string email, string password)
        {
            bool ok = false;
            Users.Login(LoginType.Email, new SignEmailClassData { email = email, passwordHash = SecurityManager.HashMD5(password) }, onLoginSuccessCallback: () => ok = true);
            Until(() => ok);
        }

        [Fact]
        public void ProfileRefreshCompletionPairingBalancePictureAndGuestRename()
        {
            Assert.True(Boot());
            // guest rename: sent with the guest's token, the answer renames it
            Users.UpdateGuestPublicName("Zed");
            Until(() => Users.UserData.name == "Zed");

            // completion of the guest with username, e-mail and password; the server's message shown
            bool? completed = null;
            Users.CompleteUserProfile(LoginType.Email, "zed", "zed@example.test", "zed-pw", ok => completed = ok);
            Until(() => completed != null);
            Assert.True(completed);
            Assert.True(Users.UserData.hasCompleteAccount && !Users.UserData.isGuest);
            Assert.Equal(("zed", "zed@example.test"), (Users.UserData.username, Users.UserData.email));
            Assert.Equal(server.Json("users.json")["messages"]["profile_completed"]["en"].ToString(), LastDialog.text);

            // pairing a Google account another profile holds: a warning, then its hard mode moves it
            SignInProviders.Install("anna.rossi@gmail.example");
            completed = null;
            Users.CompleteUserProfile(LoginType.Google, user_pair_uuid: Users.UserData.Uuid, callback: ok => completed = ok);
            Until(() => completed != null);
            Assert.Equal("Pairing", LastDialog.title);
            Assert.DoesNotContain(LoginType.Google, Users.UserData.boundSocials);
            Assert.True(SimpleUserInterfaceBridge.main.PressButton("OK"));
            Until(() => Users.UserData.boundSocials.Contains(LoginType.Google));
            Assert.Null(server.Json("users.json")["users"][0]["socials"]["google"]);

            // e-mail log-in loads the profile picture; refresh and balance read the server's account
            EmailLogin("anna@example.test", "anna-secret");
            Until(() => Users.UserData.userImage != null);
            Assert.Equal(8, Users.UserData.userImage.texture.width);
            server.Json("users.json")["users"][0]["public_name"] = "Anna R.";
            server.Json("users.json")["users"][0]["treasure_balance"] = 9.0;
            bool loaded = false;
            Users.LoadData(() => loaded = true);
            Until(() => loaded);
            Assert.Equal("Anna R.", Users.UserData.name);
            Users.UpdateBalance();
            Until(() => Users.UserData.selderexTokenBalance.treasure_balance == 9f);
            Assert.Equal((12.5f, 3.25f), (Users.UserData.selderexTokenBalance.balanceSum, Users.UserData.selderexTokenBalance.selderexManagedBalance));
        }

        /// <summary>An asker of the project added like a scene holds it, asked once its Start has set its URL.</summary>
        static T Ask<T>(Action<T> download, Func<T, bool> answered) where T : Component
        {
            var asker = new GameObject(typeof(T).Name).AddComponent<T>();
            Host.Step();
            download(asker);
            Until(() => answered(asker));
            return asker;
        }

        [Fact]
        public void UserLookUpTermsAndMarketplaceLinksWithLoginToken()
        {
            Assert.True(Boot());
            // a guest has no marketplace token: the page opens without one
            MarketplaceManager.main.OpenExternalURLWithLogin(url + "shop", false);
            Until(() => Host.OpenedUrls.Count == 1);
            Assert.Equal(url + "shop", Host.OpenedUrls[0]);

            EmailLogin("marco@example.test", "marco-secret");
            var users = Ask<SelderexUsersInfoAsker>(a => a.Download(new[] { "0b5e2a8c-1f3d-4c8e-9a61-3c2f6d7e8a01", "nobody", Users.UserData.Uuid }), a => a.lastDataRecived.result);
            Assert.Equal(new[] { "Anna Rossi", "Marco Bianchi" }, users.lastDataRecived.users.Select(u => u.public_name));

            bool? terms = null;
            Ask<UserTermsAsker>(a => { a.LastDataRecivedChanged += ok => terms = ok && a.lastDataRecived.result; a.Download(false, UserTermsType.M2E); }, a => terms != null);
            Assert.True(terms);
            bool loaded = false;
            Users.LoadData(() => loaded = true);
            Until(() => loaded);
            Assert.False(Users.UserData.termsMappingAccepted);
            Assert.True(Users.UserData.termsAppLoginAccepted);

            // the profile page opens with a one-use marketplace token that logs in as the same user
            bool? opened = null;
            MarketplaceManager.main.OpenLoggedAccountOnMarketplace((ok, message) => opened = ok, MarketplaceManager.ProfileTab.MappingsRewards);
            Until(() => opened != null);
            string page = Host.OpenedUrls.Last();
            Assert.StartsWith(url + "marketplace/login-token?action=profile&token=mkt-", page);
            Assert.EndsWith("&connect-wallet=false&profile-tab=mappings-rewards", page);
            string token = page.Split("token=")[1].Split('&')[0];
            MarketplaceLoginTokenAskerData login = default;
            MarketplaceManager.main.AskForAMarketplaceLoginToken(token, (ok, data) => login = data, true);
            Until(() => login.user_uuid != null);
            Assert.Equal(Users.UserData.Uuid, login.user_uuid);
            // used once: a second exchange fails with the server's error in a dialog
            MarketplaceManager.main.AskForAMarketplaceLoginToken(token, (ok, data) => login = data, true);
            Until(() => !login.result);
            Assert.Equal("Invalid or used login token", LastDialog.text);

            MarketplaceManager.main.OpendLandInSite("8f2a", "77");
            Until(() => Host.OpenedUrls.Count == 3);
            Assert.Matches("^" + url + "marketplace//lands/77\\?login-token=mkt-[0-9a-f]+&action=map-land&connect-wallet=false$", Host.OpenedUrls[2]);
        }

        [Fact]
        public void LocalizedStringsOfEachGroupFollowChangeLanguage()
        {
            Assert.True(Boot());
            Enum[] keys = { GenericStringKey.Languages, SelderexLiveStringKey.EnterInSelderexLive, TreasureStringKey.Subscribe, SelderexARExpStringKey.OpenNewContentTitle,
                SelderexCommunityStringKey.SearchDotDotDot, CollectiblesStringKey.CollectibleLabel, SelderexExperiencesStringKey.Featured, NFTStringKey.OpenInAr,
                Map2EarnStringKey.MapToEarnLabel, TooltipStringKey.TooltipMicrophone, ClothesStringKey.Male, BroadcastStringKey.Broadcast_Username,
                ParlAIStringKey.ParlAISelectAI, MainAppStringKey.FirstOpeningPopUp_Title, ProfileStringKey.WalletConnect, DialogsStringKey.Title_Error };
            var holder = new GameObject("labels");
            var data = keys.Select(k =>
            {
                var d = (StringKeyData)holder.AddComponent(typeof(StringKeyData).Assembly.GetType(k.GetType().Name + "Data"));
                d.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(f => f.FieldType == k.GetType()).SetValue(d, k);
                return d;
            }).ToList();
            Assert.Equal(LoginScenes.GroupManagers.Keys.OrderBy(g => g), data.Select(d => d.GroupStringKeyDataType).OrderBy(g => g));
            string[] Expected(string lang) => keys.Select(k => System.Xml.Linq.XDocument.Load(Path.Combine(server.DataFolder, "public/localization/selderex", lang + ".xml"))
                .Descendants("string").First(e => (string)e.Attribute("name") == k.ToString()).Value).ToArray();
            Assert.Equal(Expected("en"), data.Select(LocalizedStringsManager.main.GetString));

            var label = new GameObject("label", typeof(Text), typeof(GenericStringKeyData));
            label.GetComponent<GenericStringKeyData>().genericStringKey = GenericStringKey.Language;
            var listener = label.AddComponent<TextStringKeyLanguageListener>();
            listener.stringKeyData = label.GetComponent<GenericStringKeyData>();
            listener.toUpper = true;
            Host.Step();
            Assert.Equal("LANGUAGE", label.GetComponent<Text>().text);

            var heard = new System.Collections.Generic.List<string>();
            Action<Language> will = l => heard.Add("will " + l + " from " + LanguagesManager.main.ActualLanguage), changed = l => heard.Add("changed " + l);
            LanguagesManager.LanguageWillChanged += will;
            LanguagesManager.LanguageChanged += changed;
            LanguagesManager.main.ChangeLanguage(Language.It);
            LanguagesManager.main.ChangeLanguage(Language.It);
            Until(() => label.GetComponent<Text>().text == "LINGUA" && LocalizedStringsManager.main.GetString(data[0]) == Expected("it")[0]);
            LanguagesManager.LanguageWillChanged -= will;
            LanguagesManager.LanguageChanged -= changed;
            Assert.Equal(new[] { "will It from En", "changed It" }, heard.Take(2));
            Assert.Single(heard, h => h.StartsWith("will"));
            Assert.Equal(Expected("it"), data.Select(LocalizedStringsManager.main.GetString));
            Assert.Equal("it", PlayerPrefs.GetString("Language"));
        }

        [Theory]
        [InlineData("none", null, true, null)]
        [InlineData("none", "tok-anna-saved", true, "anna")]
        [InlineData("maintenance", null, false, null)]
        [InlineData("force", "tok-anna-saved", false, "anna")]
        public void LoginGateOpensMainOnlyWithoutMaintenanceOrForcedUpdate(string status, string token, bool opens, string user)
        {
            server.Json("status.json")["mode"] = status;
            Assert.Equal(opens, Boot(token, opens ? 300 : 150));
            Assert.Equal(UserManagerStatus.LoggedIn, Users.Status);
            Assert.Equal(user == null, Users.UserData.isGuest);
            if (user != null) Assert.Equal(user, Users.UserData.username);
            Assert.True(SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.result);
            var service = (SelderexServerServiceCenterManager)ServerServiceCenterProvider.MainServerService;
            Assert.True(service.LastServiceStatusData.result);
            Assert.Equal(status switch { "maintenance" => ServiceStatusData.AppStatusMessageType.Maintenance, "force" => ServiceStatusData.AppStatusMessageType.ForceUpdate, _ => ServiceStatusData.AppStatusMessageType.None },
                service.LastServiceStatusData.appStatusMessageType);
            // the language file checked against the server and downloaded over the bundled one
            Assert.Equal("Languages (updated)", XMLLangLoader.main.GetString("Languages"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Languages/SELDEREX/En/en.xml")));
            Assert.Equal(opens ? "Main" : "Login", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LoginByEmailAndProviderLogoutAndWrongPasswordDialog()
        {
            Assert.True(Boot());
            string guestToken = PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken);
            EmailLogin("anna@example.test", "anna-secret");
            Assert.Equal(("anna", false), (Users.UserData.username, Users.UserData.isGuest));
            string annaToken = PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken);
            Assert.NotEqual(guestToken, annaToken);
            Assert.NotNull(server.UserByToken(annaToken));

            // a provider's sign-in sheet hands a token for the chosen account
            SignInProviders.Install("marco.apple");
            Users.Login(LoginType.Apple);
            Until(() => Users.UserData.username == "marco" && Users.IsLogged);
            Assert.Equal(LoginType.Apple, Users.UserData.RealLastLoginType);

            // log-out drops the saved token and signs in as a guest again
            Users.Logout();
            Assert.Equal("", PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken));
            Until(() => Users.IsLogged);
            Assert.True(Users.UserData.isGuest);

            // a wrong password: the server's message in an error dialog, then back to a guest
            Users.Login(LoginType.Email, new SignEmailClassData { email = "anna@example.test", passwordHash = SecurityManager.HashMD5("nope") });
            Until(() => LastDialog != null);
            Until(() => Users.IsLogged);
            Assert.Equal(server.Json("users.json")["messages"]["wrong_password"]["en"].ToString(), LastDialog.text);
            Assert.True(Users.UserData.isGuest);
        }
    }
}
