/*
 * Drives one friend card in the invite dialog: it sends an invite or a test request for the card's
 * friend through the VK API and resets the card's picture. After an invite the callback removes
 * that friend from FriendPanelManager's list and repopulates the cards.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using UnityEngine.UI;

public class InviteLogic : FriendManager
{

	public int CardNumber;
	// Use this for initialization
	public void Start()
	{
        // A card with no friend assigned starts hidden.
        if (friend == null)
        {
            gameObject.SetActive(false);
        }
	}

    public void SendNotificationToAdmin()
    {
        VKRequest r = new VKRequest
        {
            url = "apps.sendRequest?user_id=" + friend.id + "&text=hello_from_vk_plugin2&type=request&name=sayhello1",
            CallBackFunction = OnNotificationToAdminSent
        };
        VkApi.VkApiInstance.Call(r);
    }
	public override void Invite()
	{
        if (friend != null)
        {
            VKRequest r = new VKRequest
            {
                url = "apps.sendRequest?user_id=" + friend.id + "&text=Новая викторина Вконтакте бросает тебе вызов! Установи игру прямо сейчас!&type=invite&name=maininvite",
                CallBackFunction = OnAppSendRequest
            };
            VkApi.VkApiInstance.Call(r);
        }
	}

    public override void OnAppSendRequest(VKRequest r)
    {
        // Base handling runs first; then the invited friend leaves the shared list so the
        // remaining friends shift into view.
        base.OnAppSendRequest(r);
        FriendPanelManager Manager = FriendPanelManager.Instance;
        Manager.DeleteUserWithId(friend.id);
        Manager.PopulateCards();
    }

    void OnNotificationToAdminSent(VKRequest r)
    {
        string tmp_error = string.Empty;
        // A null r.error throws here, and the catch turns that into an empty code, which counts as
        // success.
        try
        {
            tmp_error = r.error.error_code;
        }
        catch
        {
            tmp_error = string.Empty;
        }
        if (!string.IsNullOrEmpty(tmp_error))
        {
            GlobalErrorHandler.Instance.Notification.Notify(r);
            return;
        }
        GlobalErrorHandler.Instance.Notification.Notify(r.response);
    }

	public void StopGear()
	{
	}

	public void ResetTexture()
	{
        Sprite unknownUser = FindObjectOfType<FriendPanelManager>().uknownUserPhoto;
        // Only a texture other than the shared placeholder's is destroyed.
        if (i.sprite != null && i.sprite != unknownUser)
		{
            Destroy(i.sprite.texture);
		}
        i.sprite = unknownUser;

	}
    
}
