/*
 * Opens the friend invite dialog and fills its cards, logging in first when the user is not logged
 * in; OnLoggedIn then opens the dialog and unsubscribes itself.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class InviteButton : MonoBehaviour
{
	public Transform FriendsInviteDialog;
	public void OpenFriendsWindow()
	{
	    if (VkApi.VkApiInstance.IsUserLoggedIn)
	    {
	        FriendsInviteDialog.gameObject.SetActive(true);
	        FriendsInviteDialog.GetComponentInChildren<FriendPanelManager>().PopulateCards();
	    }
	    else
        {
            // Removing before adding keeps one subscription across repeated clicks.
            VkApi.VkApiInstance.LoggedIn -= OnLoggedIn;
            VkApi.VkApiInstance.LoggedIn += OnLoggedIn;
            VkApi.VkApiInstance.Login();
	    }
	}

    private void OnLoggedIn()
    {
        VkApi.VkApiInstance.LoggedIn -= OnLoggedIn;
        FriendsInviteDialog.gameObject.SetActive(true);
        FriendsInviteDialog.GetComponentInChildren<FriendPanelManager>().PopulateCards();
    }

    void OnDestroy()
    {
        VkApi.VkApiInstance.LoggedIn -= OnLoggedIn;
    }
}
