/*
 * Closes the login window by deactivating this object's grandparent.
 */
using UnityEngine;

public class VKLoginWindowCancelButton : MonoBehaviour {

    public void CloseWindow()
    {
        this.transform.parent.parent.gameObject.SetActive(false);
    }
}
