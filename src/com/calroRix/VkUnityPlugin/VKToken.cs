/*
 * A VK access token with its user id and expiry, stored in PlayerPrefs under three keys.
 * IsValidToken requires a non-empty token that either never expires (expires_at 0) or expires
 * after the current UTC second. For example, expires_at 1000 is valid at time 999 and invalid at
 * 1000.
 */
using System;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
    public class VKToken {
        public string access_token = String.Empty;
        public string user_id = String.Empty;
        // Unix time in seconds; 0 never expires.
        public long expires_at;

        /// <summary>
        /// A missing expiry key reads as "0", so the token never expires. A non-numeric stored
        /// value makes long.Parse throw FormatException.
        /// </summary>
        public static VKToken LoadPersistent() {
            return new VKToken {
                access_token = PlayerPrefs.GetString("vk_access_token"),
                user_id = PlayerPrefs.GetString("vk_user_id"),
                expires_at = long.Parse(PlayerPrefs.GetString("vk_expires_at", "0"))
            };
        }

        public void SavePersistent() {
            PlayerPrefs.SetString("vk_access_token", access_token);
            PlayerPrefs.SetString("vk_user_id", user_id);
            PlayerPrefs.SetString("vk_expires_at", expires_at.ToString());
        }

        public static bool IsValidToken(VKToken t) {
            return !String.IsNullOrEmpty(t.access_token)
                && (t.expires_at == 0 || t.expires_at > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
    }
}
