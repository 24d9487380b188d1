using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class TestButton : MonoBehaviour {

    /// <summary>
    /// Button handler that starts login through the shared VkApi instance.
    /// </summary>
    public void Login(){
        VkApi.VkApiInstance.Login();
    }


    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
	
    }
}
