/*
 * Closes the groups panel by sending Hide to this object's components, then shows the current user
 * panel again.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class GroupsCloseButton : MonoBehaviour {

    private GameObject currentPanel; 
    public void CloseWindow()
    {
       
        this.gameObject.SendMessage("Hide");
        FindObjectOfType<VkMainController>().CurrentUserPanel.GetComponent<ShowPanel>().Show();
    }

    public void OnDisable()
    {
    }
}
