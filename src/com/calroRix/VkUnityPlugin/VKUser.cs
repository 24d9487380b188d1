/*
 * Builds a user from a dictionary that MiniJSON produced. id must be a long and both names
 * strings, or the casts throw. A missing key throws KeyNotFoundException. photo_200 is optional
 * and stays null when absent.
 */
using System.Collections.Generic;

namespace com.calroRix.VkUnityPlugin {
    public class VKUser {
        public long id;
        public string first_name;
        public string last_name;
        public string photo_200;

        public static VKUser Deserialize(object o) {
            Dictionary<string, object> d = (Dictionary<string, object>)o;
            object photo;
            d.TryGetValue("photo_200", out photo);
            return new VKUser {
                id = (long)d["id"],
                first_name = (string)d["first_name"],
                last_name = (string)d["last_name"],
                photo_200 = (string)photo
            };
        }
    }
}
