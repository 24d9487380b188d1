/*
 * Sets the labels and click actions of two group buttons from static membership flags that
 * GroupsButtonLogic also sets. A click on a button for a joined group opens the group's page;
 * otherwise it sends a join request, and a successful reply sets the flag and relabels the button.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class VkGroupsLogic : MonoBehaviour
{

    /// <summary>
    /// Static, so the flags outlive panel instances and are shared with GroupsButtonLogic, which
    /// resets them before each check.
    /// </summary>
    public static bool isFruitMember =false;
    public static bool isVkGamesMember = false;

    public GameObject FruitBtn;
    public GameObject VkGamesBtn;
    // Use this for initialization
    void Start ()
    {
        if (isFruitMember)
        {
            FruitBtn.GetComponentInChildren<TextMesh>().text="ОТКРЫТЬ";
        }
        if (isVkGamesMember)
        {
            VkGamesBtn.GetComponentInChildren<TextMesh>().text = "ОТКРЫТЬ";
        }
    }
    #region FrButton
    public void OnFrButtonClick()
    {
        if (VkGroupsLogic.isFruitMember)
        {
            Application.OpenURL("http://vk.com/public121448288");
        }
        else
        {
            VKRequest r = new VKRequest
            {
                url = "groups.join?group_id=121448288",
                CallBackFunction = OnFrGroupJoined
            };
            VkApi.VkApiInstance.Call(r);
        }
    }

    public void OnFrGroupJoined(VKRequest r)
    {
        // A failed join leaves the flag false, so the next click tries to join again.
        if (r.error != null)
            return;
        VkGroupsLogic.isFruitMember = true;
        FruitBtn.GetComponentInChildren<TextMesh>().text = "ОТКРЫТЬ";
    }
    
    #endregion
    /// <summary>
    /// Labels are only ever switched to the open text here, never back.
    /// </summary>
    public void Refresh()
    {
        if (isFruitMember)
        {
            FruitBtn.GetComponentInChildren<TextMesh>().text = "ОТКРЫТЬ";
        }
        if (isVkGamesMember)
        {
            VkGamesBtn.GetComponentInChildren<TextMesh>().text = "ОТКРЫТЬ";
        }
    }

    #region VkGamesButton
    public void OnVkGamesButtonClick()
    {
        if (VkGroupsLogic.isVkGamesMember)
        {
            Application.OpenURL("https://vk.com/vkgames");
        }
        else
        {
            VKRequest r = new VKRequest
            {
                url = "groups.join?group_id=78616012",
                CallBackFunction = OnVkGamesGroupJoined
            };
            VkApi.VkApiInstance.Call(r);
        }
    }

    public void OnVkGamesGroupJoined(VKRequest r)
    {
        if (r.error != null)
            return;
        VkGroupsLogic.isVkGamesMember = true;
        VkGamesBtn.GetComponentInChildren<TextMesh>().text = "ОТКРЫТЬ";
    }
    #endregion
}
