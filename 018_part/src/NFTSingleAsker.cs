/*
 * Fetches one NFT from the "api/v1/user/nft" endpoint and turns the JSON reply into a
 * UserNFTSingleResponse held in LastUserCollectionsData. Awake sets the endpoint, and Download
 * fills in a fresh request id and the nft_id form field before starting the base class download.
 * When the download finishes, GetNFTData parses the reply text, LastUserCollectionsDataChanged
 * fires with true, and the communication object is released. On error the stored response is
 * replaced by an empty one and the event fires with false.
 */
using SimpleJSON;
using System;
using UnityEngine;

[System.Serializable]
public class UserNFTSingleResponse
{
    public bool result;
    public NFTSingle NFTData;
    public string message;
}

public class NFTSingleAsker : BrandedWebComunicationAsker
{
    [SerializeField]
    private UserNFTSingleResponse lastUserCollectionsData;
    public UserNFTSingleResponse LastUserCollectionsData
    {
        get
        {
            return this.lastUserCollectionsData;
        }
        set
        {
            this.lastUserCollectionsData = value;
        }
    }

    public event System.Action<bool> LastUserCollectionsDataChanged;

    private void Awake()
    {
        this.endPoint = "api/v1/user/nft";
    }

    public void Download(string nftId)
    {
        // A new GUID on each call gives every request its own id, so each one reads as
        // "NFTSingleAsker_" followed by a different GUID.
        this.id = string.Format("NFTSingleAsker_{0}", Guid.NewGuid());
        // Clearing first leaves exactly one nft_id field, even when Download is called again on
        // the same component.
        this.stringFormFields.Clear();
        this.stringFormFields.Add(
            new FormField("nft_id", nftId, false, null, null, null, null)
        );

        this.Download(true);
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }

    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();

        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(
                this
                    .WebCommunicationObject
                    .UWRHelper
                    .RequestDownloadedData
                    .Length
            );
        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(this.WebCommunicationObject.UWRHelper.RequestDownloadedText);

        GetNFTData(this.WebCommunicationObject.UWRHelper.RequestDownloadedText);

        // This fires with true whenever a reply arrives, even if its "result" was false, so
        // listeners must check LastUserCollectionsData.result themselves.
        this.LastUserCollectionsDataChanged?.Invoke(true);

        this.WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        // An empty response has result false and null NFTData, so listeners never read data left
        // over from an earlier successful call.
        this.LastUserCollectionsData = new UserNFTSingleResponse();
        this.LastUserCollectionsDataChanged?.Invoke(false);

        base.OnWebCommunicationError();

        this.WebCommunicationObjectNoLongerNeeded();
    }

    protected void GetNFTData(string jsonRequest)
    {
        JSONNode requestObject = JSON.Parse(jsonRequest);

        this.LastUserCollectionsData = new UserNFTSingleResponse();

        bool result = requestObject["result"].AsBool;
        this.LastUserCollectionsData.result = result;

        // When result is false, NFTData and message stay null, because only result has been set on
        // the new response.
        if (!result)
        {
            return;
        }

        JSONNode nftQueryResponse = requestObject["nft"];
        // "nft" can arrive as a single object or as an array. When it is a non-empty array, only
        // its first element is used and any others are ignored.
        JSONNode nftQueryArray = nftQueryResponse.AsArray;
        if (nftQueryArray != null && nftQueryArray.Count > 0)
        {
            nftQueryResponse = nftQueryArray[0];
        }

        // The metadata_ fields below are read from this nested "metadata" object, not from the NFT
        // node itself.
        JSONNode metadataResponse = nftQueryResponse["metadata"];

        this.LastUserCollectionsData.NFTData = new NFTSingle()
        {
            uuid = nftQueryResponse["uuid"],
            file_public_name = nftQueryResponse["file_public_name"],
            file_url = nftQueryResponse["file_url"],
            file_name = nftQueryResponse["file_name"],
            file_extension = nftQueryResponse["file_extension"],
            file_extension_mime = nftQueryResponse["file_extension_mime"],
            file_content_type = nftQueryResponse["file_content_type"],
            thumbnail_url = nftQueryResponse["thumbnail_url"],
            status = nftQueryResponse["status"],
            created_at = nftQueryResponse["created_at"],
            nft_asset_address = nftQueryResponse["nft_asset_address"],
            nft_id = nftQueryResponse["nft_id"],

            metadata_order = metadataResponse["order"],
            metadata_value = metadataResponse["value"],
            metadata_max_value = metadataResponse["max_value"],
            metadata_trait_type = metadataResponse["trait_type"],
            metadata_trait_count = metadataResponse["trait_count"],
            metadata_display_type = metadataResponse["display_type"]
        };

        this.LastUserCollectionsData.message = requestObject["message"].Value;

        if (this.LastUserCollectionsData.NFTData == null)
        {
            Debug.LogError("NFT data is NULL!");
        }
    }
}
