/*
 * Requests land information for one hex id by POST and turns the JSON reply into an
 * ExperienceInLandAskerWebComData. Awake sets the id prefix, request type and endpoint.
 * Download(hexId) rebuilds the URL and id, then hands off to the inherited download. The finished
 * or error override replaces lastDataRecived, raises both events with a success flag and the
 * current id, and releases the communication object.
 */
using UnityEngine;
using LorlaRo.Environment;
using System;

namespace LorlaRo.Experiences
{
    public class ExperieceInLandInfoAsker : BrandedWebComunicationAsker
    {
        public static readonly string idPrefix = "SelderexAssetInLandAsker_";

        [Header("SelderexAssetInLandAsker")]
        public ExperienceInLandAskerWebComData lastDataRecived;
        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public event Action<bool> LastDataRecivedChanged = delegate { };
        /// <summary>
        /// Passes the id used for the request, so listeners can tell which hex id a reply belongs
        /// to.
        /// </summary>
        public event Action<bool, string> LastDataRecivedWithThisIdChanged = delegate { };

        /// <summary>
        /// Holds url as it was on the first Download call, so later calls append to that and not to
        /// the previous hex id.
        /// </summary>
        private string baseUrl = "";
        protected void Awake()
        {
            id = idPrefix;
            UWRType = UWRType.POST;
            endPoint = "api/v1/builder/project/land";
        }

        public void Download(string hexId)
        {
            stringFormFields.Clear();
            id = idPrefix + hexId;

            // Example: url "X" becomes "X/ab". A later Download("cd") rebuilds from X to give
            // "X/cd", not "X/ab/cd".
            if (string.IsNullOrEmpty(baseUrl))
            {
                baseUrl = url;
            }
            url = baseUrl + "/" + hexId;
            Download(true);
        }

        protected override void OnAskStatusChanged()
        {
            base.OnAskStatusChanged();
        }

        protected override void OnWebCommunicationFinished()
        {
            base.OnWebCommunicationFinished();
            if (WebCommunicationManager.main.debugLogWebCalls)
            {
                Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
            }

            if (WebCommunicationManager.main.debugLogWebCalls)
            {
                Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
            }

            var root = SimpleJSON.JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
            lastDataRecived = new ExperienceInLandAskerWebComData();

            lastDataRecived.result = root["result"];
            // Publications are read only when result is true. An entry of type Virtual fills the
            // virtual slot and any other type fills the geolocalized slot, so a later entry of the
            // same kind overwrites an earlier one.
            if (lastDataRecived.result && root.HasKey("project_publications"))
            {
                var environmentsAvaiable = root["project_publications"].AsArray;
                if (environmentsAvaiable.Count > 0)
                {
                    foreach (SimpleJSON.JSONNode jsonNode in environmentsAvaiable)
                    {
                        ExperienceData ed = new ExperienceData();
                        ed.ParseJson(jsonNode);

                        if (ed.experienceType == ExperienceType.Virtual)
                        {
                            lastDataRecived.experienceData.virtualExperience = ed;
                        }
                        else
                        {
                            lastDataRecived.experienceData.geolocalizedExperience = ed;
                        }
                    }
                }
            }

            lastDataRecived.message = root["message"];
            LastDataRecivedChanged(true);
            LastDataRecivedWithThisIdChanged(true, id);

            WebCommunicationObjectNoLongerNeeded();
        }

        protected override void OnWebCommunicationObjectWaiting()
        {
        }

        protected override void OnWebCommunicationError()
        {
            // A fresh empty struct replaces the earlier data, so listeners told false see no stale
            // experiences.
            lastDataRecived = new ExperienceInLandAskerWebComData();
            LastDataRecivedChanged(false);
            LastDataRecivedWithThisIdChanged(false, id);
            base.OnWebCommunicationError();
            WebCommunicationObjectNoLongerNeeded();
        }
    }
    [Serializable]
    public struct ExperienceInLandAskerWebComData
    {
        public bool result;
        public ExperiencesData experienceData;
        public string message;
    }
}
