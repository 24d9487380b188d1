using UnityEngine;

public class VKLoginWindowCanceButton : MonoBehaviour {

    public void CloseWindow()
    {
        this.transform.parent.parent.gameObject.SetActive(false);
    }
}
