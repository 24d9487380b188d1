using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
    /// <summary>
    /// Shows a request's error or a text in the scene's message box; OK and Cancel dismiss it.
    /// </summary>
    public class Notification : MonoBehaviour {
        public VKYesNoMessageBox MessageBox;

        public void Notify(VKRequest r) {
            Notify("Ошибка " + r.error.error_code + ": " + r.error.error_msg);
        }

        public void Notify(string text) {
            MessageBox.Add(new YesNoTaskData { Message = text, OnYesButton = Dismissed, OnNoButton = Dismissed });
        }

        void Dismissed() {
            Debug.Log("Notification dismissed");
        }
    }
}
