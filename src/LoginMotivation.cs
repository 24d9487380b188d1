/*
 * Decides at start whether to show the VK login prompt panel or the menu tabs.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class LoginMotivation : MonoBehaviour {

    public ShowPanel VkLoginMotivationPanel;
    public GameObject[] menutab;
    public GameObject vkmain;

	// Use this for initialization
	void Start () {
            // The prompt appears only when not logged in and the system language is Russian; every
            // other case goes straight to the menu.
            if (!VkApi.VkApiInstance.IsUserLoggedIn && Application.systemLanguage.ToString() == "Russian")
            {
                VkLoginMotivationPanel.Show();
            }
            else
            {
                ShowMenuItems();
            }
	}

    void ShowMenuItems()
    {
        foreach (GameObject item in menutab)
        {
            item.SetActive(true);
        }
        // For other languages menutab entries 3 and 4 are turned off again, so menutab needs at
        // least five entries.
        if (Application.systemLanguage.ToString()=="Russian")
            vkmain.SetActive(true);
        else
        {
            menutab[3].SetActive(false);
            menutab[4].SetActive(false);
        }
    }
   

    public void Hide()
    {
        VkLoginMotivationPanel.Hide();
        ShowMenuItems();
    }

    public void Login()
    {
        VkLoginMotivationPanel.Hide();
        ShowMenuItems();
        VkApi.VkApiInstance.Login();
    }
}
