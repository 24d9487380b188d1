/*
 * Makes one button alternate between logging out and logging in.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calroRix.VkUnityPlugin;

public class LogoutButtonController : MonoBehaviour
{
	private Button logoutbtn;
	private VkApi vkapi;
    bool doLogout = true;
	// Use this for initialization
	void Start () 
	{
		vkapi=VkApi.VkApiInstance;
		logoutbtn=this.GetComponent<Button>();
	}
	
	public void onClick()
    {
        // doLogout starts true; a logout first sets the user panel to a guest placeholder, and the
        // next click logs in again.
        if (doLogout)
        {
            doLogout = false;
            FindObjectOfType<CurrentUserPanelLogic>().SetUp(new VKUser() { photo_200 = string.Empty, first_name = "Гость", last_name = string.Empty });
            VkApi.VkApiInstance.Logout();
        }
        else
        {
            doLogout = true;
            VkApi.VkApiInstance.Login();
        }
    }
}
