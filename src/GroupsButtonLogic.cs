/*
 * Checks the logged-in user's membership in two VK groups and shows the groups panel.
 * OnGroupsBtnClick resets the shared VkGroupsLogic flags and logs in first when needed;
 * GroupsCheck sends two membership requests that both report to OnGotGroupInfo, which sets the
 * matching flag and refreshes the panel's labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class GroupsButtonLogic : MonoBehaviour
{
    public ShowPanel GroupsPanel;
    public string[] requestStrings = new string[] { "groups.isMember?group_id=66322477", "groups.isMember?group_id=78616012","users.isAppUser" };

   
	public void GroupsCheck()
	{
	    VKRequest r = new VKRequest
	    {
	        url = "groups.isMember?group_id=66322477",
	        CallBackFunction = OnGotGroupInfo
	    };
        VKRequest r2 = new VKRequest
        {
            url = requestStrings[1],
            CallBackFunction = OnGotGroupInfo
        };
        VkApi.VkApiInstance.Call(r);
        VkApi.VkApiInstance.Call(r2);
        GroupsPanel.Show();
        FindObjectOfType<VkMainController>().CurrentUserPanel.GetComponent<ShowPanel>().Hide();
	}

    public void OnGroupsBtnClick()
    {
        VkGroupsLogic.isFruitMember = false;
        VkGroupsLogic.isVkGamesMember = false;
        // The handler is removed before being added, so repeated clicks before login completes
        // leave a single subscription.
        if (!VkApi.VkApiInstance.IsUserLoggedIn)
        {
            VkApi.VkApiInstance.LoggedIn -= AfterLogin;
            VkApi.VkApiInstance.LoggedIn += AfterLogin;
            VkApi.VkApiInstance.Login();
        }
        else
        {
            GroupsCheck();
        }
    }

    void OnGotGroupInfo(VKRequest r)
    {
        if (r.error != null)
            return;
        // Both replies share this callback, so the request URL tells them apart; a flag is only
        // ever set here, never cleared.
        if (r.response.Contains("\"response\":1") && r.fullurl.Contains("66322477"))
        {
            VkGroupsLogic.isFruitMember = true;
        }
        if (r.response.Contains("\"response\":1")&&r.fullurl.Contains("78616012"))
        {
            VkGroupsLogic.isVkGamesMember = true;
        }
        GroupsPanel.GetComponent<VkGroupsLogic>().Refresh();
    }

    void AfterLogin()
    {
        VkApi.VkApiInstance.LoggedIn -= AfterLogin;
        StartCoroutine(WaitAndContinue());
    }

    void OnDestroy()
    {
        VkApi.VkApiInstance.LoggedIn -= AfterLogin;
    }

    /// <summary>
    /// Polls once per frame until the access token is non-empty, and only then sends the membership
    /// requests.
    /// </summary>
    IEnumerator WaitAndContinue()
    {
        while (string.IsNullOrEmpty(VkApi.CurrentToken.access_token))
        {
            yield return null;
        }
        GroupsCheck();
    }

}
