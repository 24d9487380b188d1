/*
 * Holds the VK session and runs its HTTP calls as coroutines. Awake publishes the instance,
 * settings and downloader statically and restores the saved token. Login fetches a token from
 * authUrl, saves it and raises LoggedIn, while Logout saves an empty token and raises LoggedOut.
 * Call builds the full URL from the current token and the API version, and _Call fills in either
 * r.error or r.response before invoking the request's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calroRix.VkUnityPlugin.MiniJSON;

namespace com.calroRix.VkUnityPlugin {
    public class VkApi : MonoBehaviour {
        public static VkApi VkApiInstance;
        public static VKToken CurrentToken;
        public static VkSettings VkSetts;
        public static Downloader Downloader;

        public bool IsUserLoggedIn;
        public event Action LoggedIn;
        public event Action LoggedOut;

        void Awake() {
            VkApiInstance = this;
            VkSetts = GetComponent<VkSettings>();
            Downloader = GetComponent<Downloader>();
            CurrentToken = VKToken.LoadPersistent();
            // The login state at start comes only from whether the stored token is valid.
            IsUserLoggedIn = VKToken.IsValidToken(CurrentToken);
        }

        public void Login() {
            StartCoroutine(_Login());
        }

        IEnumerator _Login() {
            WWW www = new WWW(VkSetts.authUrl + "?client_id=" + VkSetts.appId + "&scope=" + VkSetts.scope
                + "&response_type=token&v=" + VkSetts.apiVersion);
            yield return www;
            Dictionary<string, object> answer = Json.Deserialize(www.text) as Dictionary<string, object>;
            // On any failure, the token, IsUserLoggedIn and the events are all left untouched.
            if (www.error != null || answer == null || answer.ContainsKey("error")) {
                Debug.LogError("VK login failed: " + (www.error ?? www.text));
                yield break;
            }
            // expires_in 0 keeps expires_at at 0, meaning the token never expires. For example,
            // 86400 received at time T gives T + 86400.
            long expiresIn = Convert.ToInt64(answer["expires_in"]);
            // user_id may arrive as a JSON number, which MiniJSON gives as a long, so it goes
            // through Convert.ToString.
            CurrentToken = new VKToken {
                access_token = (string)answer["access_token"],
                user_id = Convert.ToString(answer["user_id"]),
                expires_at = expiresIn == 0 ? 0 : DateTimeOffset.UtcNow.ToUnixTimeSeconds() + expiresIn
            };
            CurrentToken.SavePersistent();
            IsUserLoggedIn = true;
            if (LoggedIn != null) LoggedIn();
        }

        public void Logout() {
            CurrentToken = new VKToken();
            CurrentToken.SavePersistent();
            IsUserLoggedIn = false;
            if (LoggedOut != null) LoggedOut();
        }

        public void Call(VKRequest r) {
            // For example, "users.get?fields=photo_200" becomes apiUrl +
            // "users.get?fields=photo_200&access_token=...&v=5.44". A url without "?" gets "?"
            // instead. The token is read now, not when the response arrives.
            r.fullurl = VkSetts.apiUrl + r.url + (r.url.Contains("?") ? "&" : "?")
                + "access_token=" + CurrentToken.access_token + "&v=" + VkSetts.apiVersion;
            StartCoroutine(_Call(r));
        }

        IEnumerator _Call(VKRequest r) {
            WWW www = new WWW(r.fullurl);
            yield return www;
            Dictionary<string, object> answer = Json.Deserialize(www.text) as Dictionary<string, object>;
            // A transport error wins and gets code "0". Next comes an error object in the answer.
            // Only otherwise is the raw text kept, unparsed, as the response.
            if (www.error != null) {
                r.error = new Error { error_code = "0", error_msg = www.error };
            } else if (answer != null && answer.ContainsKey("error")) {
                Dictionary<string, object> e = (Dictionary<string, object>)answer["error"];
                r.error = new Error { error_code = Convert.ToString(e["error_code"]), error_msg = (string)e["error_msg"] };
            } else {
                r.response = www.text;
            }
            // The callback is optional; when set, it runs for both failures and successes.
            if (r.CallBackFunction != null) r.CallBackFunction(r);
        }
    }
}
