/*
 * Holds one VK API call: its method url, the reply or error, and the callback to run.
 */
using System;
namespace com.calroRix.VkUnityPlugin {
    [Serializable]
    public class VKRequest {
        private string _url = String.Empty;

        public string response;
        public Error error;

        public string url {
            get { return _url; }
            set {
                // Changing url clears fullurl, so a value built from the old url is not reused.
                _url = value;
                fullurl = String.Empty;
            }
        }
        public string fullurl = String.Empty;
        public int attempt;
        public Action<VKRequest> CallBackFunction;
        public object[] data;
        public bool needsToBeConfirmed = false;
    }
}
