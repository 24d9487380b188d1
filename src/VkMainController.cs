/*
 * Initializes the VK session for the game and keeps the player's score and a one-time bonus in
 * step with a score server. Start wires event handlers and runs OnlineCheck, which downloads a
 * fixed URL and calls InitVk if that succeeds and nothing is initialized yet. InitVk sends one
 * execute request when a stored token is valid; IsUserCheckResponse reads the bonus marker and
 * user info, fills the user panel and starts the score sync, which may grant the bonus through
 * SetGotBonusVar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using com.calroRix.VkUnityPlugin;

public class VkMainController : MonoBehaviour
{
    /// <summary>
    /// Static; set true after a successful user check and cleared on logout, so OnlineCheck runs
    /// InitVk again after the next login.
    /// </summary>
    public static bool isInitialized = false;
    public GameObject CurrentUserPanel;
    public GameObject GroupsPanel;
	public db_fun Db;
	public TextMesh Apples;
	public TextMesh Score;
    /// <summary>
    /// Script for the VK execute method, so one call returns both the stored needbonus value and
    /// the user's info with photo_200.
    /// </summary>
    private readonly string executeParams = "var needbonus=API.storage.get({\"key\":\"needbonus\"});var myinfo = API.users.get({\"fields\":\"photo_200\"})[0];return {\"myinfo\": myinfo,\"needbonus\":needbonus};";

    bool finishedUpdatingAchievements = true;

	static Action co;

    public void OnlineCheck()
    {
        string url = "http://www.google-analytics.com/__utm.gif";
		Action<DownloadRequest>  onFinished =  (DownloadRequest r) => {

            // A failed download counts as offline and skips initialization.
            if (r.DownloadResult.error == null && !isInitialized)
            {
                InitVk();
            }
        };
        VkApi.Downloader.download(new DownloadRequest { url = url, onFinished = onFinished });
    }

    void Start()
    {
    	Control_Frukt.NewRecord += (i) =>
    	{
    		Debug.Log("New Record " + i);
    		SendScoreToServer(i);
    	};
        NavigatedtoMenuEvent.NavigatedToMenu += () =>
        {
            if (GroupsPanel.activeSelf)
            {
                GroupsPanel.GetComponent<ShowPanel>().Hide();
                CurrentUserPanel.GetComponent<ShowPanel>().Show();
            }
        };
        // Clearing the flag lets the LoggedIn handler below reinitialize.
        VkApi.VkApiInstance.LoggedOut+=()=>
        {
            isInitialized = false;

        };
        VkApi.VkApiInstance.LoggedIn += () => {
            OnlineCheck();
        };
        OnlineCheck();
        CurrentUserPanel.SetActive(true);
    }


    void GetVKUserAchievements()
    {
        StartCoroutine(_GetVKUserAchievements());
    }

    IEnumerator _GetVKUserAchievements()
    {
        string url = "http://fruit1.scoreserver.example/and/api.php?method=get&viewer_id=" + VkApi.CurrentToken.user_id;
        WWW www = new WWW(url);
        yield return www;
        
        if (www.error == null)
        {
            try
            {
                Dictionary<string, object> dict = (Dictionary<string, object>)com.calroRix.VkUnityPlugin.MiniJSON.Json.Deserialize(www.text);
                List<object> resp = (List<object>)dict["response"];
                string score_string  = (string)((Dictionary<string, object>)resp[0])["score"];
                int score = int.Parse(score_string);
                
                // A non-zero server score overwrites the local total and display; with zero, the
                // local total is uploaded instead.
                if (score != 0)
                {
                	Db.f_Set_Total(score);
					Score.text=score.ToString();
                }
                else
                {
                	SendScoreToServer(Db.f_Get_Total());
                }
            
                // give bonus
                if (string.IsNullOrEmpty(needbonus))
                {
                    // Runs only while the stored needbonus is empty; once SetGotBonusVar has
                    // stored 1, later checks skip the bonus.
                    SetGotBonusVar();
                }

            }
            catch (Exception e)
            {
                // A parse or cast failure skips both the score sync and the bonus.
                Debug.Log("Bad data from server " + e.Message);
                yield break;
            }
        }
    }

    void SetGotBonusVar()
    {
        // give bonus
        VKRequest r = new VKRequest
        {
            url = "storage.set?key=needbonus&value=1&global=0",
            CallBackFunction = OnSetGotBonusVar
        };
        VkApi.VkApiInstance.Call(r);
    }
    private void OnSetGotBonusVar(VKRequest r)
    {
        if (r.error != null)
            return;
        // The 5000 bonus is added only after storage.set succeeds, and the new total is then
        // uploaded.
        Apples.text=Db.f_Set_Money(Db.f_Get_Money()+5000).ToString();
        SendScoreToServer(Db.f_Get_Total());
    }

    void SendScoreToServer(int score)
    {
        VkApi.Downloader.download(new DownloadRequest()
        {
            url = "http://fruit1.scoreserver.example/and/api.php?method=put&viewer_id="+VkApi.CurrentToken.user_id+"&score="+score, 
			onFinished = (DownloadRequest r)=>{
                Debug.Log(r.DownloadResult);
            }
        }
        );
    }

    /// <summary>
    /// Non-empty by default, so no bonus is granted before IsUserCheckResponse has read the stored
    /// value.
    /// </summary>
    private string needbonus = "1";
    private void IsUserCheckResponse(VKRequest r)
    {
        if (r.error != null)
        {
            // A failed user check ends the session through Logout.
            Debug.LogError(r.error.error_msg);
            VkApi.VkApiInstance.Logout();
            return;
        }
        Dictionary<string, object> dict = (Dictionary<string, object>)com.calroRix.VkUnityPlugin.MiniJSON.Json.Deserialize(r.response);
        Dictionary<string, object> resp = (Dictionary<string, object>)dict["response"];
        // needbonus must be set before the score coroutine reads it after its download.
        needbonus = (string)resp["needbonus"];

        GetVKUserAchievements();

        VkMainController.isInitialized = true;
        VKUser myuser = VKUser.Deserialize(resp["myinfo"]);
        CurrentUserPanel.GetComponent<CurrentUserPanelLogic>().SetUp(myuser);
    }
  
    void InitVk()
    {
        // Without a valid stored token nothing is requested and isInitialized stays false.
        if (VKToken.IsValidToken(VKToken.LoadPersistent()))
        {
            VKRequest r = new VKRequest
            {
                url = "execute?code=" + executeParams,
                CallBackFunction = IsUserCheckResponse
            };
            VkApi.VkApiInstance.Call(r);
        }
    }
}
