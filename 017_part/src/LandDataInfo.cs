/*
 * Holds one land parcel as sent by the server. ParseJson fills the struct from a SimpleJSON node:
 * it turns the raw market code into an enum through GetMarketStatusEnum, parses the owner and each
 * nested mapping with their own ParseJson, and builds the parallel contiguous-land lists.
 * GetMarketStatusName then turns the stored status into a localized label. Because this is a
 * struct, it is copied on assignment, so LandInfoAsker and MappingInfo each parse into a fresh
 * instance and then store it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct LandInfoData
{
    public string hex_id;
    public string int_id;
    public string sentence_id;
    public string domain;
    public LandMarketStatus marketStatus;
    public bool isOwnedByUser;
    public string mapTileUrl;
    public Vector2d geocenter;
    public string landAddress;
    public float value;
    public PublicSelderexUserData owner;
    public bool isUnavailable;
    public bool isContiguous;
    /// <summary>
    /// The three contiguous lists line up by index, one entry per adjacent land, and stay null
    /// unless the land is contiguous and the JSON lists them.
    /// </summary>
    public List<string> contiguousFolderHexIds;
    public List<string> contiguousFolderSentenceIds;
    public List<string> contiguousFolderEns;
    public int prefersCount;
    public bool isPrefered;
    public long totalVisits;
    public OverLiveLandEventsUserCounts landEventsUserCounts;
    public List<MappingInfo> mappings;


    /// <summary>
    /// Display name: the domain with ".selderex.eth" appended when a domain is set, else the sentence
    /// id.
    /// </summary>
    public string PublicLandName => !String.IsNullOrEmpty(domain) ? domain + ".selderex.eth" : sentence_id;
    /// <summary>
    /// Makes the same choice as PublicLandName but without the suffix, so a domain "park" gives
    /// "park".
    /// </summary>
    public string PublicLandNameClean => !String.IsNullOrEmpty(domain) ? domain : sentence_id;

    public void SetMarketStatus(int i)
    {
        marketStatus = GetMarketStatusEnum(i);
    }

    /// <summary>
    /// The server codes are not the enum's ordinals: 10 gives ClosingAuction, whose ordinal is 3,
    /// so a plain cast would mislabel it. Any unlisted code, such as 4, falls to None.
    /// </summary>
    public LandMarketStatus GetMarketStatusEnum(int i)
    {
        switch (i)
        {
            case 0:
                return LandMarketStatus.NotMinted;
            case 1:
                return LandMarketStatus.StartedAuction;
            case 10:
                return LandMarketStatus.ClosingAuction;
            case 11:
                return LandMarketStatus.Assigned;
            case 2:
                return LandMarketStatus.Minted;
            case 3:
                return LandMarketStatus.OnSale;
            default:
                return LandMarketStatus.None;
        }
    }

    /// <summary>
    /// None and NotMinted share one label, and Assigned and Minted share another. A value outside
    /// the enum yields an empty string. Each branch sets the key on the object from
    /// GenericStringKeyData.GetOne before asking LocalizedStringsManager.main for the text.
    /// </summary>
    public string GetMarketStatusName(MonoBehaviour monoBehaviour)
    {
        var stringKeyData = GenericStringKeyData.GetOne(monoBehaviour);
        switch (marketStatus)
        {
            case LandMarketStatus.None:
                stringKeyData.genericStringKey = GenericStringKey.SaleNotYetAvailable;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            case LandMarketStatus.NotMinted:
                stringKeyData.genericStringKey = GenericStringKey.SaleNotYetAvailable;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            case LandMarketStatus.StartedAuction:
                stringKeyData.genericStringKey = GenericStringKey.SaleOngoingAuction;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            case LandMarketStatus.ClosingAuction:
                stringKeyData.genericStringKey = GenericStringKey.SaleOngoingTokenAvailable;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            case LandMarketStatus.Assigned:
                stringKeyData.genericStringKey = GenericStringKey.SaleNoLongerAvailable;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            case LandMarketStatus.Minted:
                stringKeyData.genericStringKey = GenericStringKey.SaleNoLongerAvailable;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            case LandMarketStatus.OnSale:
                stringKeyData.genericStringKey = GenericStringKey.ForSale;
                return LocalizedStringsManager.main.GetString(stringKeyData);
            default:
                return "";
        }
    }

    public void ParseJson(JSONNode node)
    {
        hex_id = node["hex_id"];
        int_id = node["int_id"];
        sentence_id = node["sentence_id"];
        domain = node["domain"];
        // Each entry of a domains array overwrites domain, so the last entry's subdomain wins. An
        // empty array leaves the value read from domain above.
        var domains = node["domains"].AsArray;
        if (domains != null)
        {
            foreach (JSONNode mainDomain in domains)
            {
                domain = mainDomain["subdomain"];
            }
        }

        int marketStatusInt = node["market_status"];
        SetMarketStatus(marketStatusInt);
        // The flag is set only when user_perspective is present, and only the value 1 counts as
        // owned.
        if (node["user_perspective"] != null)
        {
            isOwnedByUser = node["user_perspective"].AsInt == 1;
        }

        mapTileUrl = node["map_tile_url"];
        var address = node["address"];
        if (address != null)
        {
            var geo = address["geocenter"];
            if (geo != null && geo[0] != null && geo[1] != null)
            {
                // Parsing with the invariant culture reads "45.5" the same on devices whose locale
                // uses a decimal comma; double.Parse throws on text that is not a number.
                geocenter = new Vector2d(double.Parse(geo[0].Value, CultureInfo.InvariantCulture), double.Parse(geo[1].Value, CultureInfo.InvariantCulture));
            }

            landAddress = address["full"];
        }

        value = node["value"];
        var tempUser = new PublicSelderexUserData();
        var user = node["user"];
        // With a full user object the owner is parsed from it; otherwise only the public name is
        // filled from the plain owner string.
        if (user != null)
        {
            tempUser.ParseJson(user);
        }
        else
        {
            tempUser.public_name = node["owner"];
        }

        owner = tempUser;

        // bool.TryParse sets the field to false whenever the text does not parse as a boolean.
        bool.TryParse(node["is_unavailable"], out isUnavailable);
        bool.TryParse(node["is_contiguous"], out isContiguous);
        if (isContiguous && node.HasKey("contiguous_lands"))
        {
            var folderlands = node["contiguous_lands"].AsArray;
            contiguousFolderHexIds = new List<string>();
            contiguousFolderSentenceIds = new List<string>();
            contiguousFolderEns = new List<string>();
            foreach (JSONNode jsonNode in folderlands)
            {
                contiguousFolderHexIds.Add(jsonNode["hex_id"]);
                contiguousFolderSentenceIds.Add(jsonNode["sentence_id"]);
                // A land without a domain gets an empty string, so the three lists keep the same
                // length and order.
                if (jsonNode["domain"] != null)
                {
                    contiguousFolderEns.Add(jsonNode["domain"] + ".selderex.eth");
                }
                else
                {
                    contiguousFolderEns.Add("");
                }
            }
        }

        prefersCount = node["prefers_count"].AsInt;
        // Both spellings of the key are accepted, and the first one wins. If neither is present,
        // the field keeps its current value.
        if (node.HasKey("is_prefered"))
        {
            bool.TryParse(node["is_prefered"], out isPrefered);
        }
        else if (node.HasKey("is_preferred"))
        {
            bool.TryParse(node["is_preferred"], out isPrefered);
        }

        totalVisits = node["total_visit"].AsLong;
        // The geolocalized and virtual counts are filled only when their sub-objects exist;
        // otherwise they keep a null eventId and a zero count.
        if (node.HasKey("live_users_counts"))
        {
            var eventsCounts = new OverLiveLandEventsUserCounts();
            var eventjson = node["live_users_counts"];
            eventsCounts.totalUserCount = eventjson["total"];
            var geolocalizedEventJson = eventjson["geolocalized"];
            if (geolocalizedEventJson != null)
            {
                eventsCounts.geolocalizedCount = new OverLiveEventUserCounts
                {
                    eventId = geolocalizedEventJson["event_uuid"],
                    userCount = geolocalizedEventJson["count"]
                };
            }

            var virtualEventJson = eventjson["virtual"];
            if (virtualEventJson != null)
            {
                eventsCounts.virtualCount = new OverLiveEventUserCounts
                {
                    eventId = virtualEventJson["event_uuid"],
                    userCount = virtualEventJson["count"]
                };
            }

            landEventsUserCounts = eventsCounts;
        }

        if (node.HasKey("mappings"))
        {
            // thisLand is a struct copy taken here, so each mapping holds the land as it is at
            // this point, with its own empty mappings list rather than the list filled below.
            var thisLand = this;
            thisLand.mappings = new List<MappingInfo>();
            var jsonMappings = node["mappings"].AsArray;
            mappings = new List<MappingInfo>();
            foreach (JSONNode jsonNode in jsonMappings)
            {
                var m = new MappingInfo();
                m.ParseJson(jsonNode);
                m.landInfoData = thisLand;
                mappings.Add(m);
            }
        }
    }
}

public enum LandMarketStatus
{
    None,
    NotMinted,
    StartedAuction,
    ClosingAuction,
    Assigned,
    Minted,
    OnSale
}
