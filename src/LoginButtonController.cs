using UnityEngine;
using UnityEngine.UI;
using com.calroRix.VkUnityPlugin;

public class LoginButtonController : MonoBehaviour
{
	private Button loginbtn;

	void Update () 
	{
		#if UNITY_ANDROID
		if (Input.GetKeyUp(KeyCode.Escape))
		{
		    Application.Quit();
			Debug.Log("Application exit!");
		}
		#endif
	}

	public void onLogin()
    {
        VkApi.VkApiInstance.Login();
    }
}
