/*
 * Sends a POST to the ownership endpoint asking which of an environment's NFTs the signed-in user
 * owns, and turns the JSON reply into an NFTOwnershipResponse. Download stores the asked ids and
 * rebuilds the form fields before starting the base download. The finish handler later matches the
 * reply against those stored ids, so they are always the ids of the latest call. The finish and
 * error paths each raise LastNftOwnershipResponseChanged once and release the communication
 * object.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace LorlaRo.NFT.Core
{
    /// <summary>
    /// Whether the signed-in user owns the NFT with this id.
    /// </summary>
    [Serializable]
    public struct NFTOwnership
    {
        public string nft_id;
        public bool isOwner;
    }

    /// <summary>
    /// NFTOwnershipList holds one entry per id asked for, in the order they were asked.
    /// </summary>
    [Serializable]
    public class NFTOwnershipResponse
    {
        public bool result;
        public List<NFTOwnership> NFTOwnershipList = new List<NFTOwnership>();
        public string message;
    }

    /// <summary>
    /// Asks the backend (MWS) which of an environment's NFTs the signed-in user owns. An id the
    /// reply does not list counts as not owned.
    /// </summary>
    public class NftOwnershipAsker : BrandedWebComunicationAsker
    {
        [SerializeField]
        private NFTOwnershipResponse lastNftOwnershipResponse;

        public event Action<bool, NFTOwnershipResponse> LastNftOwnershipResponseChanged;

        protected string[] askedNftIds = new string[0];

        private void Awake()
        {
            this.endPoint = "api/v1/user/nft/ownership";
            UWRType = UWRType.POST;
        }

        public void Download(string envId, string[] nftIds, bool forceReset)
        {
            this.id = "NftOwnershipAsker_" + envId;
            askedNftIds = nftIds;
            SetSelderexDefautUrlsMWS();
            // Without clearing, the fields of earlier calls would stay in the list and be sent
            // again.
            stringFormFields.Clear();
            stringFormFields.Add(new FormField("project_publication_uuid", envId));
            // Ids go as one comma-joined field, e.g. ["7","9"] gives "7,9".
            stringFormFields.Add(new FormField("nft_ids", string.Join(",", nftIds)));
            Download(forceReset);
        }

        protected override void OnWebCommunicationFinished()
        {
            base.OnWebCommunicationFinished();

            JSONNode json = JSON.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
            lastNftOwnershipResponse = new NFTOwnershipResponse();
            lastNftOwnershipResponse.result = json["result"].AsBool;
            lastNftOwnershipResponse.message = json["message"];

            JSONNode nfts = json["nfts"];
            foreach (string nftId in askedNftIds)
            {
                bool isOwner = false;
                // There is no break, so when an id is listed twice, the last entry's is_owner
                // wins. Asking ["7","9"] with a reply listing only 7 as owned gives 7 true and 9
                // false.
                for (int i = 0; i < nfts.Count; i++)
                {
                    if (nfts[i]["nft_id"] == nftId)
                    {
                        isOwner = nfts[i]["is_owner"].AsBool;
                    }
                }
                lastNftOwnershipResponse.NFTOwnershipList.Add(new NFTOwnership { nft_id = nftId, isOwner = isOwner });
            }

            LastNftOwnershipResponseChanged?.Invoke(lastNftOwnershipResponse.result, lastNftOwnershipResponse);
            WebCommunicationObjectNoLongerNeeded();
        }

        protected override void OnWebCommunicationObjectWaiting()
        {
        }

        protected override void OnWebCommunicationError()
        {
            base.OnWebCommunicationError();
            WebCommunicationObjectNoLongerNeeded();
            // Errors leave an empty list with result false, unlike a finished reply, which has one
            // entry per asked id.
            lastNftOwnershipResponse = new NFTOwnershipResponse();
            LastNftOwnershipResponseChanged?.Invoke(false, lastNftOwnershipResponse);
        }
    }
}
