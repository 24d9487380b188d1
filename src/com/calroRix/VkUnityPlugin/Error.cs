/*
 * Code and message of a failed VkApi call; VkApi uses code "0" when the request itself failed.
 */
namespace com.calroRix.VkUnityPlugin {
    public class Error {
        public string error_code;
        public string error_msg;
    }
}
