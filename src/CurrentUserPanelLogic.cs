/*
 * Shows the logged-in VK user's name and photo on a panel, and switches one tk2d button between a
 * Login and a Logout state as login events arrive. UpdateCurrentUser sends a users.get request.
 * OnGotUserData parses the reply and passes the first user to SetUp. SetUp takes the photo from a
 * PlayerPrefs cache, or downloads it and then caches it.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using System;
using System.Collections.Generic;
using System.IO;

public class CurrentUserPanelLogic : MonoBehaviour {
    public SpriteRenderer image;
    public Sprite uknownUser;
    public GameObject button;

    VKRequest _getUserDataRequest;
    VKUser _me;
    /// <summary>
    /// Assigning a user only changes the button sprite through SetUpButtons; it neither refreshes
    /// the labels nor changes the button's message.
    /// </summary>
    public VKUser me{
        get { return _me; }
        set { 
            _me = value;
            SetUpButtons();
        }
    }

    private void SetUpButtons(){
        button.GetComponent<tk2dSprite>().spriteId = 36;
    }


    public TextMesh UserName;
    public TextMesh UserLastName;

    public void Start(){
        // Handlers are subscribed first and the current login state is applied right after, so the
        // panel is correct whether or not a login event has already fired.
        VkApi.VkApiInstance.LoggedOut += () => {
            SetUp(new VKUser(){ photo_200 = String.Empty, first_name = "Гость", last_name = "Бананович"});
            button.GetComponent<tk2dSprite>().spriteId = 35;
            button.GetComponent<tk2dButton>().messageName = "Login";
        };

        VkApi.VkApiInstance.LoggedIn += () => {
            button.GetComponent<tk2dSprite>().spriteId = 36;
            button.GetComponent<tk2dButton>().messageName = "Logout";
        };

        if (!VkApi.VkApiInstance.IsUserLoggedIn){
            SetUp(new VKUser(){ photo_200 = String.Empty, first_name = "Гость", last_name = "Бананович"});
            button.GetComponent<tk2dSprite>().spriteId = 35;
            button.GetComponent<tk2dButton>().messageName = "Login";
        }else{
            button.GetComponent<tk2dSprite>().spriteId = 36;
            button.GetComponent<tk2dButton>().messageName = "Logout";
        }
    }

    /// <summary>
    /// The photo comes from the cache if it has an entry, else from a download when photo_200 is
    /// non-empty, else from uknownUser. The cache key is the current token's user_id, not anything
    /// in u.
    /// </summary>
    public void SetUp(VKUser u){
        Action<DownloadRequest> callback = (r) => {
            setUpImage(r.DownloadResult.texture);
            savePhotoToCache(VkApi.CurrentToken.user_id, r.DownloadResult.texture);
        };

        UserName.text = u.first_name;
        UserLastName.text = u.last_name;

        Sprite cachedPhoto = getPhotoFromCache(VkApi.CurrentToken.user_id);

        if (!String.IsNullOrEmpty(u.photo_200) && cachedPhoto == null) {
            VkApi.Downloader.download(new DownloadRequest {
                url = u.photo_200, 
                onFinished = callback
            });
        }else if (cachedPhoto == null){
            image.sprite = uknownUser;
        }else{
            image.sprite = cachedPhoto;
        }
    }

    /// <summary>
    /// Returns null when nothing is stored under id + "sprite". Otherwise it decodes the Base64 JPG
    /// and wraps a 200×200 region, so the decoded image must be at least that large.
    /// </summary>
    Sprite getPhotoFromCache(string id){
        string cachedBase64 = PlayerPrefs.GetString(id + "sprite", String.Empty); 
        if (string.IsNullOrEmpty(cachedBase64)) {
            return null;
        }
        Texture2D img = new Texture2D(200, 200);
        img.LoadImage(Convert.FromBase64String(cachedBase64));
        Sprite photo = Sprite.Create(img, new Rect(0,0,200,200), new Vector2(0.5f, 0.5f));
        return photo;
    }

    void savePhotoToCache(string id, Texture2D photo){
        // PlayerPrefs holds strings, so the JPG bytes are stored as Base64; getPhotoFromCache
        // reverses both steps.
        byte[] bytes = photo.EncodeToJPG();
        string recodedBase64 = Convert.ToBase64String(bytes);
        PlayerPrefs.SetString(id + "sprite", recodedBase64);
    }

    void OnGotUserData(VKRequest r) {
        // A failed request is dropped silently, leaving the panel unchanged.
        if (r.error != null) {
            return;
        }
        Dictionary<string, object> resp_wrap = Json.Deserialize(r.response) as Dictionary<string, object>;
        // Expects a JSON object whose "response" member is a list, and uses only its first user.
        List<object> resp = (List<object>)resp_wrap["response"];
        SetUp(VKUser.Deserialize(resp[0]));
    }

    public void setUpImage(Texture2D photo){
        image.sprite = Sprite.Create(photo, new Rect(0,0,200,200), new Vector2(0.5f, 0.5f));
    }

    public void UpdateCurrentUser(){
        _getUserDataRequest = new VKRequest{
            url = "users.get?user_ids=" + VkApi.CurrentToken.user_id+"&fields=photo_200",
            CallBackFunction = OnGotUserData
        };
        // Without a login, the request is built but never sent, and the whole panel is hidden.
        if (VkApi.VkApiInstance.IsUserLoggedIn){
            VkApi.VkApiInstance.Call(_getUserDataRequest);
        }else{
            this.gameObject.SetActive(false);
        }
    }
}
