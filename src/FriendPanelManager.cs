/*
 * Pages a list of invitable friends across a fixed set of card objects. GetFriends hides the cards
 * and asks the VK API for the list; OnGetFriendsCompleted parses the reply into friends and calls
 * PopulateCards, which copies the current page's slice into each card's InviteLogic.friend and
 * sets the rest to null. Page counts are recomputed from friends and friendCards on every call, so
 * a removal through DeleteUserWithId shows on the next repopulate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using UnityEngine.UI;

public class FriendPanelManager : MonoBehaviour {
  
    public Sprite uknownUserPhoto;
    private VkApi vkapi;
    private Downloader downloader;
    public Button RefreshButton;
    public VkSettings sets;
    public Text pageNubmerDisplay;
    public Button backbtn;
    public Button frwBtn;
	public List<Transform> friendCards;
	public List<VKUser>friends=new List<VKUser>();
	/// <summary>
	/// Set only after a successful fetch; Refresh uses it to choose between repopulating from the
	/// cached list and fetching again.
	/// </summary>
	bool gotFriendsList;
	static FriendPanelManager _Instance;

	int _currentPage=1;
    /// <summary>
    /// 1-based; the setter also writes the number to pageNubmerDisplay, so that field must be
    /// assigned before any page change.
    /// </summary>
    private int CurrentPage
    {
        get { return _currentPage; }
        set
        {
			_currentPage = value;
			pageNubmerDisplay.text=_currentPage.ToString();
        }
	}
    public static FriendPanelManager Instance
    {
		get { return _Instance; }
		// Keeps the first assigned instance and ignores later assignments.
		set
		{
			if (_Instance == null)
				_Instance = value;
		}
	}

	void Start () 
	{
		Instance = this;
		sets = VkApi.VkSetts;
	    vkapi = VkApi.VkApiInstance;
	    downloader = vkapi.gameObject.GetComponent<Downloader>();
	    GetFriends();
	}

	public void Refresh()
	{
	       
		if(gotFriendsList)
		{
			PopulateCards();
		}
        else
            GetFriends();

    }

    /// <summary>
    /// Every card is hidden and its image reset before the request, so old entries do not show
    /// while the reply is pending.
    /// </summary>
    public void GetFriends()
    {
        friends.Clear();
        for (int i = 0; i < friendCards.Count; i++)
        {
            friendCards[i].gameObject.SetActive(false);
            friendCards[i].gameObject.GetComponent<InviteLogic>().ResetTexture();
        }
        VKRequest r = new VKRequest
        {
            url = "apps.getFriendsList?extended=1&count=5000&type=invite&fields=photo_200",
            CallBackFunction = OnGetFriendsCompleted
        };
        VkApi.VkApiInstance.Call(r);
    }
	
	public void OnGetFriendsCompleted(VKRequest r) 
	{
	    // On failure the refresh button is re-enabled so the user can retry; gotFriendsList is
	    // left as it was.
	    if (r.error != null)
	    {
	        RefreshButton.enabled = true;
	        return;
	    }
		gotFriendsList=true;
		// Expects {response:{items:[...]}}; a reply of another shape makes these casts throw.
		Dictionary<string, object> dict = com.calroRix.VkUnityPlugin.MiniJSON.Json.Deserialize(r.response) as Dictionary<string, object>;
		Dictionary<string,object>response= (Dictionary<string,object>)dict["response"];
		List<object>items=(List<object>)response["items"];
		friends.Clear();
		foreach(var item in items)
		{
			VKUser tmp_user=VKUser.Deserialize(item);
			friends.Add(tmp_user);
		}
        CheckAndDisableOrEnableButtons();
        PopulateCards();

	}
	
	/// <summary>
	/// Ceiling of friends over cards, at least one page: 23 friends on 10 cards give 2 full pages
	/// plus 1 for the remainder, so 3; an empty list still gives 1.
	/// </summary>
	int GetNumberOfPages()
	{
        if (friends.Count < friendCards.Count)
        {
            return 1;
        }
		int fullPages=friends.Count 		/ friendCards.Count;
		int residue=friends.Count%friendCards.Count==0?0:1;
		return (fullPages+residue);
	}
	/// <summary>
	/// Returns 0 past the last page, the full card count on earlier pages or when the list divides
	/// evenly, and the remainder on the last page: 23 friends on 10 cards give 10, 10 and 3.
	/// </summary>
	int GetNumberOfFriendsOnPage(int page)
	{
        if (page > GetNumberOfPages())
        {
            return 0;
        }
        if (GetNumberOfPages() == 1)
            return friends.Count;
        if (page>=1 && page<GetNumberOfPages() || friends.Count % friendCards.Count == 0)
            return friendCards.Count;
        if(page==GetNumberOfPages())
        {
            return friends.Count%friendCards.Count;
        }
        return 0;
	}
    
    

    public void CheckAndDisableOrEnableButtons()
    {
        if (CurrentPage == 1)
        {
            backbtn.enabled = false;
            frwBtn.enabled = true;
        }
        else if (CurrentPage == GetNumberOfPages())
        {
            backbtn.enabled = true;
            frwBtn.enabled = false;
        }
        else
        {
            backbtn.enabled = true;
            frwBtn.enabled = true;
        }
         
    }
    

	public void NextButtonClick()
	{
	    // The page advances only while below the page count, but images are cleared and cards
	    // repopulated either way.
	    if (CurrentPage<GetNumberOfPages())
	    {
	       CurrentPage++;
	    }
        ClearCurrentPageImages();
        CheckAndDisableOrEnableButtons();
        PopulateCards();
	}

	public void BackButtonClick()
	{
        if (CurrentPage != 1)
		    CurrentPage--;
        ClearCurrentPageImages();
        CheckAndDisableOrEnableButtons();
        PopulateCards();
	}

    public void DeleteUserWithId(long id)
    {
        friends.Remove(friends.Find(i => i.id == id));
    }

	/// <summary>
	/// cardNumber is 1-based. Friend references move one card left from that card onward, then the
	/// last occupied slot is filled: on the last page from the next card, which is then cleared,
	/// otherwise from the friends entry that ends the current page. An empty current page steps
	/// back instead.
	/// </summary>
	public void ShiftLeft(int cardNumber=0)
	{
        bool isCurrentPageEmpty = GetNumberOfFriendsOnPage(CurrentPage) == 0;
        bool isCurrentPageFull = GetNumberOfFriendsOnPage(CurrentPage) == friendCards.Count;
        bool isLastPage = GetNumberOfPages() == CurrentPage;

        if (isCurrentPageEmpty)
        {
            BackButtonClick();
            return;
        }
        for (int i = cardNumber - 1; i < GetNumberOfFriendsOnPage(CurrentPage) - 1; i++)
		{
			friendCards[i].GetComponent<InviteLogic>().friend=friendCards[i+1].GetComponent<InviteLogic>().friend;
		}
        if (isLastPage)
        {
            if(cardNumber!=GetNumberOfFriendsOnPage(CurrentPage)+1)
            friendCards[GetNumberOfFriendsOnPage(CurrentPage) - 1].GetComponent<InviteLogic>().friend = friendCards[GetNumberOfFriendsOnPage(CurrentPage)].GetComponent<InviteLogic>().friend;
			friendCards[GetNumberOfFriendsOnPage(CurrentPage) ].GetComponent<InviteLogic>().friend=null;
        }
        else
            friendCards[GetNumberOfFriendsOnPage(CurrentPage)-1].GetComponent<InviteLogic>().friend = friends[((CurrentPage - 1) * friendCards.Count) + friendCards.Count - 1];

	}
	/// <summary>
	/// The slice starts at index (CurrentPage - 1) * friendCards.Count and holds
	/// GetNumberOfFriendsOnPage(CurrentPage) entries; page 3 with 10 cards starts at index 20.
	/// </summary>
	public List<VKUser>GetFriendsOnPage(int page)
	{
		int end=GetNumberOfFriendsOnPage(CurrentPage);
		int i=(CurrentPage-1)*friendCards.Count;

		List<VKUser>pageFriends=new List<VKUser>();
		for(int c=0;c<end;c++)
		{
			pageFriends.Add(friends[i]);
			i++;
		}
		return pageFriends;
	}

	 public void ClearCurrentPageImages()
    {
			foreach(var i in friendCards)
			{
                i.GetComponent<InviteLogic>().i.sprite = uknownUserPhoto;
			}
    }
	public void PopulateCards()
	{
		int number=GetNumberOfFriendsOnPage(CurrentPage);
        // A page emptied by removals falls back one page; BackButtonClick repopulates again, so
        // this repeats until a non-empty page or page 1.
        if (number == 0 && CurrentPage != 1)
        {
            BackButtonClick();
            return;
        }
		List<VKUser>CurrentPageList=GetFriendsOnPage(CurrentPage);
		for (int i = 0; i < number; i++)
		{
            friendCards[i].GetComponent<InviteLogic>().friend = CurrentPageList[i];


		}
        // Cards past the page's count get a null friend; with 3 friends on 10 cards, cards 3 to 9
        // are cleared.
        if (number < friendCards.Count)
		for (int i = number; i < friendCards.Count; i++)
		{
			friendCards[i].GetComponent<InviteLogic>().friend=null;
		}

    }

	/// <summary>
	/// Destroys each image in the shared FriendManager.fImages except the placeholder sprite, then
	/// empties the list.
	/// </summary>
	public void OnDisable()
	{
		foreach(var f in FriendManager.fImages)
		{
			if(f.Img!=uknownUserPhoto)
				Destroy(f.Img);
		}
		FriendManager.fImages.Clear();
	}

	public void CloseWindow()
	{
		this.transform.parent.gameObject.SetActive(false);
	}
}
