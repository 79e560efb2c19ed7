/*
 * Keeps the signed-in user's state. ParseWebData copies a ProfileSelderexUserData into it and may
 * start loading the profile image. The Uuid setter keeps the string id and its byte form in step,
 * using the static hex helpers at the end, which also turn bytes back into the dashed text form.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public struct UserData
{
    /// <summary>
    /// uuid and uuidInByte are private, and in this code they are written together only through the
    /// Uuid setter.
    /// </summary>
    [SerializeField]
    string uuid;
    [SerializeField]
    byte[] uuidInByte;

    public string username;
    public string name;
    public string email;
    public string user_pic_url;
    public Sprite userImage;
    public bool isSelderexImangeLoaded;
    public bool isProfilePicNft;
    public int isBetaTester;
    public string oauthToken;
    public bool termsAppLoginAccepted;
    public bool termsMappingAccepted;
    public bool isGuest;
    public string deviceID;

    [SerializeField]
    LoginType realLastLoginType;
    public string marketplaceAuthToken;

    public BalanceData selderexTokenBalance;

    public List<LoginType> boundSocials;

    public bool hasCompleteAccount;

    public bool has_been_paired;
    public string pairedWallet;

    public UserPermission permission;
    public bool old_termsAccepted;

    public string Uuid
    {
        get
        {
            return uuid;
        }
        set
        {
            uuid = value;

            // A null or empty id yields an empty byte array rather than null.
            if (string.IsNullOrEmpty(uuid))
            {
                uuidInByte = new byte[0];
            }
            else
            {
                // A non-hex character other than a dash throws FormatException from
                // Convert.ToByte, and an odd count of hex digits throws
                // ArgumentOutOfRangeException.
                uuidInByte = UiidToByteArray(uuid);
            }
        }
    }

    public byte[] UuidInByte
    {
        get 
        {
            return uuidInByte; 
        }
    }

    public LoginType RealLastLoginType
    {
        get
        {
            return realLastLoginType;
        }
        set
        {
            realLastLoginType = value;
        }
    }

    /// <summary>
    /// Always reports Selderex, whatever RealLastLoginType holds.
    /// </summary>
    public LoginType LoginType
    {
        get
        {
            return global::LoginType.Selderex;
        }
    }

    public string DisplayName
    {
        get
        {
            if (!string.IsNullOrEmpty(username))
                return username;

            if (!string.IsNullOrEmpty(name))
                return name;

            return Uuid;
        }
    }

    public bool IsBoundTo(LoginType social)
    {
        // A null boundSocials list counts as bound to nothing.
        return (boundSocials != null) ? boundSocials.Contains(social) : false;
    }

    /// <summary>
    /// The copy carries only name and email; every other field, the uuid included, is left at its
    /// default.
    /// </summary>
    public UserData GetSerializableData()
    {
        return new UserData() { name = name, email = email };
    }

    public void ParseWebData(ProfileSelderexUserData webComSelderexUserData)
    {
        // Assigning through Uuid also refreshes uuidInByte.
        Uuid = webComSelderexUserData.userData.Id;
        username = webComSelderexUserData.userData.publicData.username;
        name = webComSelderexUserData.userData.publicData.public_name;
        email = webComSelderexUserData.userData.email;
        isProfilePicNft = webComSelderexUserData.userData.publicData.isProfilePicNft;

        // A beta_tester of 0 leaves the earlier isBetaTester value in place instead of clearing
        // it.
        if (webComSelderexUserData.beta_tester != 0)
            isBetaTester = webComSelderexUserData.beta_tester;

        termsAppLoginAccepted = webComSelderexUserData.termsAppLogin;
        termsMappingAccepted = webComSelderexUserData.termsMapping;
        old_termsAccepted = webComSelderexUserData.are_accepted_terms_Old;

        hasCompleteAccount = webComSelderexUserData.has_complete_account;
        has_been_paired = webComSelderexUserData.has_been_paired;

        // The wallet address is kept only for paired accounts; otherwise it is null.
        pairedWallet = has_been_paired ? webComSelderexUserData.paired_wallet_public_address : null;
       
        selderexTokenBalance = webComSelderexUserData.balanceData;
        // The list is shared with the source struct, not copied, so later changes made through
        // either one show in both.
        boundSocials = webComSelderexUserData.boundSocials;
        isGuest = webComSelderexUserData.is_guest;
        deviceID = webComSelderexUserData.device_id;

        // UserPicUrlLarge already falls back to the default URL, so the picture is blank only when
        // both URLs are empty.
        if (!string.IsNullOrEmpty(webComSelderexUserData.userData.publicData.UserPicUrlLarge))
        {
            user_pic_url = webComSelderexUserData.userData.publicData.UserPicUrlLarge;

            // The image load starts only while isSelderexImangeLoaded is false, and never for
            // guest users.
            if (!isSelderexImangeLoaded && !string.IsNullOrEmpty(user_pic_url) && !isGuest )
            {
                UserManager.main.LoadUserImage(user_pic_url);
            }
        }
        else
        {
            user_pic_url = string.Empty;
        }
    }

    public static byte[] UiidToByteArray(string uuid)
    {
        // Dashes are removed first, so a 36-character dashed id gives 32 hex digits and 16 bytes.
        return StringToByteArray(uuid.Replace("-", string.Empty));
    }

    public static byte[] StringToByteArray(string uuid)
    {
        // Every even index starts one two-digit hex pair: "0a1b" gives the bytes 0x0A and 0x1B.
        return Enumerable.Range(0, uuid.Length)
                 .Where(x => x % 2 == 0)
                 .Select(x => Convert.ToByte(uuid.Substring(x, 2), 16))
                 .ToArray();
    }

    public static string ByteArrayToUiid(byte[] byteArray)
    {
        // Builds the 8-4-4-4-12 layout: positions 8, 13, 18 and 23 get dashes, and every other
        // pair of positions takes one byte. That reads 16 bytes, and a shorter array throws
        // IndexOutOfRangeException.
        char[] chars = new char[36];
        int k = 0;
        for (int i = 0; i < 36; i++)
        {
            switch (i)
            {
                case 8:
                case 13:
                case 18:
                case 23: chars[i] = '-'; break;
                default:
                    {
                        var b = byteArray[k++];
                        // Each byte gives two lowercase hex digits, high nibble first, and ++i
                        // steps past the second digit. For example, 171 is 10*16+11 and is written
                        // "ab", so an upper-case id comes back in lower case.
                        chars[i] = (b / 16 < 10) ? (char)(b / 16 + '0') : (char)(b / 16 + 'a' - 10);
                        chars[++i] = (b % 16 < 10) ? (char)(b % 16 + '0') : (char)(b % 16 + 'a' - 10);
                        break;
                    }
            }
        }

        return new string(chars);
    }

}
