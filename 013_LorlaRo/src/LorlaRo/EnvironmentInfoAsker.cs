/*
 * Sets up a web communication asker for the environment endpoint and limits it to three server
 * services, with SELDEREX as the fallback. Download only logs a deprecation message, so this class
 * starts no request itself. The finish and waiting callbacks do nothing. On error it resets
 * lastDataRecived, raises LastDataRecivedChanged with false, runs the base handling and releases
 * the communication object.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo
{
    public class EnvironmentInfoAsker : BrandedWebComunicationAsker
    {
        [Header("SelderexLiveWebComNewChannelAsker")]
        public EnvironmentInfoAskerData lastDataRecived;
        /// <summary>
        /// Starts with an empty handler, so it can be invoked without a null check.
        /// </summary>
        public event Action<bool> LastDataRecivedChanged = delegate (bool x) { };
        protected void Awake()
        {
            this.endPoint = "ovrlive/event/environment";

            this.id = "SelderexLiveEnvironmentInfoAsker";

            this.allowedServices = new List<ServerService>()
            {
                ServerService.SELDEREX,
                ServerService.UWAY,
                ServerService.P4R,
            };

            this.fallbackServerService = ServerService.SELDEREX;

        }

        public void Download(string environment_index, string appVersion = null)
        {
            Debug.LogError("EnvironmentInfoAsker: DEPRECATED");
        }

        protected override void OnAskStatusChanged()
        {
            base.OnAskStatusChanged();
        }

        protected override void OnWebCommunicationFinished()
        {

        }

        protected override void OnWebCommunicationObjectWaiting()
        {

        }

        protected override void OnWebCommunicationError()
        {
            // The data is reset before listeners are told, so handlers of the false notification
            // read an empty value.
            lastDataRecived = new EnvironmentInfoAskerData();
            LastDataRecivedChanged(false);

            base.OnWebCommunicationError();
            WebCommunicationObjectNoLongerNeeded();

        }
    }
}
