/*
 * Awake publishes the last woken instance as Instance, so any code can reach its Notification
 * statically.
 */
using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
    public class GlobalErrorHandler : MonoBehaviour {
        public static GlobalErrorHandler Instance;
        public Notification Notification;

        void Awake() {
            Instance = this;
        }
    }
}
