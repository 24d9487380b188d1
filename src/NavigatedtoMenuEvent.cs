using System;
using UnityEngine;

public class NavigatedtoMenuEvent : MonoBehaviour {

    /// <summary>
    /// This event is static, so handlers stay attached after their subscriber is gone unless
    /// removed.
    /// </summary>
    public static event Action NavigatedToMenu;

    void OnEnable()
    {
        // With no subscribers the event is null, so it is checked before being invoked.
        if (NavigatedToMenu!=null)
        {
            NavigatedToMenu();
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
