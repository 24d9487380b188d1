/*
 * Base for a friend card. Setting friend fills in the name, shows the card and finds the photo,
 * while null hides the card. Photos are cached by user id in the static fImages, shared by every
 * card. A miss downloads photo_200 through VkApi's Downloader, and OnPhotoDownloaded caches the
 * sprite and shows it only if the card still holds that same friend. Subclasses supply Invite, and
 * OnAppSendRequest reports a failed request through the global Notification.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.calroRix.VkUnityPlugin {
    /// <summary>
    /// A friend's card: a friend shows it with the name and photo, null hides it. Downloaded photos
    /// are kept in fImages so that a friend's photo is loaded once.
    /// </summary>
    public abstract class FriendManager : MonoBehaviour {
        public class FriendImage {
            public long id;
            public Sprite Img;
        }

        /// <summary>
        /// Entries are only ever added. Two cards that miss on the same friend both download it and
        /// add two entries, and Find returns the first.
        /// </summary>
        public static List<FriendImage> fImages = new List<FriendImage>();

        public Image i;
        public Text FriendName;

        VKUser _friend;
        public VKUser friend {
            get { return _friend; }
            set {
                _friend = value;
                if (value == null) {
                    gameObject.SetActive(false);
                    return;
                }
                FriendName.text = value.first_name + " " + value.last_name;
                gameObject.SetActive(true);
                FriendImage cached = fImages.Find(f => f.id == value.id);
                if (cached != null) {
                    i.sprite = cached.Img;
                } else {
                    // Until the download ends, the image keeps whatever sprite it had before,
                    // which may be the previous friend's photo.
                    VKUser f = value;
                    VkApi.Downloader.download(new DownloadRequest { url = value.photo_200, onFinished = r => OnPhotoDownloaded(f, r) });
                }
            }
        }

        void OnPhotoDownloaded(VKUser f, DownloadRequest r) {
            // A failed download caches nothing, so the next time this friend is set the photo is
            // fetched again.
            if (r.DownloadResult.error != null) {
                return;
            }
            Sprite img = Sprite.Create(r.DownloadResult.texture, new Rect(0, 0, 200, 200), new Vector2(0.5f, 0.5f));
            fImages.Add(new FriendImage { id = f.id, Img = img });
            // Reference comparison. If the card was given another friend during the download, the
            // photo is cached but not shown.
            if (_friend == f) {
                i.sprite = img;
            }
        }

        public abstract void Invite();

        public virtual void OnAppSendRequest(VKRequest r) {
            if (r.error != null) {
                GlobalErrorHandler.Instance.Notification.Notify(r);
            }
        }
    }
}
