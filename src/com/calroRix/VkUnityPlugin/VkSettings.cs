/*
 * Inspector settings read by VkApi: the app id, scope and API version go into its URLs, on top of
 * the API and auth base addresses.
 */
using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
    public class VkSettings : MonoBehaviour {
        public string appId;
        public string scope = "friends,groups";
        public string apiVersion = "5.44";
        public string apiUrl = "https://api.vk.com/method/";
        public string authUrl = "https://oauth.vk.com/authorize";
    }
}
