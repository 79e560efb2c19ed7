using System;

namespace LorlaRo.Common
{
    /// <summary>
    /// A nestable coroutine that runs a web request: stopping it aborts the request.
    /// </summary>
    [Serializable]
    public class UWRNestedCoroutine : NestableCoroutine
    {
        UWRHelper _uwrHelper;

        public UWRHelper UWRHelper
        {
            get { return _uwrHelper; }
        }

        public UWRNestedCoroutine(UWRHelper uwrHelper)
        {
            _uwrHelper = uwrHelper;
        }

        protected override void OnStopped()
        {
            if (_uwrHelper != null)
            {
                _uwrHelper.Abort();
            }
        }
    }
}
