/*
 * Activates the friend invite dialog and has its FriendPanelManager repopulate from the cached
 * list or fetch it.
 */
using UnityEngine;

public class OpenFriendPanel : MonoBehaviour {

    public GameObject friendInviteDialog;

    public void OpenPanel()
    {
        friendInviteDialog.SetActive(true);
        friendInviteDialog.GetComponentInChildren<FriendPanelManager>().Refresh();
    }
}
