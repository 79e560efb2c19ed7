// Stand-in for the platform sign-in plug-ins (Facebook, WeChat, Apple, Google and the Metamask wallet)
// that reach the app through LoginBridge's I…LoginBridgeImplementation interfaces. The "user" picks the
// account set in Account; after a few frames the provider hands back a token made from it,
// "<provider>:<account>", which the backend stand-in accepts. An empty Account is a cancelled sign-in.
using System;
using System.Collections;
using StandInServer;

namespace StandInSignIn
{
    public class SignInProviders : IFacebookLoginBridgeImplementation, IWeChatLoginBridgeImplementation, IAppleLoginBridgeImplementation,
        IGoogleLoginBridgeImplementation, IMetamaskLoginBridgeImplementation
    {
        /// <summary>The account chosen in the provider's sheet (for Metamask, the wallet address); empty: cancelled.</summary>
        public string Account = "";
        /// <summary>Apple also hands back the name and e-mail the user shares.</summary>
        public string PublicName = "";
        public string Email = "";
        public bool WeChatInstalled = true;
        /// <summary>Frames the provider's sheet stays open before it answers.</summary>
        public int FramesToAnswer = 2;

        /// <summary>Plugs one instance in for every provider, like the platform plug-ins would at start-up.</summary>
        public static SignInProviders Install(string account = "")
        {
            var providers = new SignInProviders { Account = account };
            LoginBridge.facebookLoginBridgeImplementation = providers;
            LoginBridge.weChatLoginBridgeImplementation = providers;
            LoginBridge.appleLoginBridgeImplementation = providers;
            LoginBridge.googleLoginBridgeImplementation = providers;
            LoginBridge.metamaskLoginBridgeImplementation = providers;
            return providers;
        }

        public string TokenFor(string provider)
        {
            return string.IsNullOrEmpty(Account) ? null : provider + ":" + Account;
        }

        private IEnumerator Wait()
        {
            for (int i = 0; i < FramesToAnswer; i++)
            {
                yield return null;
            }
        }

        public IEnumerator ExecuteFacebookLogin(Action<string> callback)
        {
            yield return Wait();
            callback(TokenFor("facebook"));
        }

        public IEnumerator ExecuteWeChatLogin(Action<string> callback, Action<string> callbackError)
        {
            yield return Wait();
            if (!WeChatInstalled)
            {
                callbackError("WeChatNotInstalled");
            }
            else if (string.IsNullOrEmpty(Account))
            {
                callbackError("Cancelled");
            }
            else
            {
                callback(TokenFor("wechat"));
            }
        }

        public IEnumerator ExecuteAppleLogin(Action<string, string, string> callback)
        {
            yield return Wait();
            callback(TokenFor("apple"), PublicName, Email);
        }

        public IEnumerator ExecuteGoogleLogin(Action<string> callback)
        {
            yield return Wait();
            callback(TokenFor("google"));
        }

        /// <summary>
        /// The wallet signs a fresh nonce for its address: hex SHA-256 of "address:nonce" (the address in
        /// lower case), the signature the backend stand-in checks.
        /// </summary>
        public IEnumerator ExecuteMetamaskLogin(Action<string, string, string, bool> onSuccessfulLogin)
        {
            yield return Wait();
            if (string.IsNullOrEmpty(Account))
            {
                onSuccessfulLogin(null, null, null, false);
                yield break;
            }
            string nonce = Guid.NewGuid().ToString("N");
            onSuccessfulLogin(Account, nonce, BackendServer.WalletSignature(Account, nonce), true);
        }
    }
}
