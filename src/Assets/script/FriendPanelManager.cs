/*
 * Pages the player's VK friends who can be invited across a fixed set of card objects, with
 * friendCards.Count friends per page. Start hides the compass, registers the first instance and
 * calls GetFriends. GetFriends hides and resets every card, then requests invite-type friends with
 * photos. OnGetFriendsCompleted fills friends, sets the paging buttons and calls PopulateCards.
 * OnDisable destroys the photo sprites that FriendManager collected and then clears that shared
 * list.
 */
using Assets.scripts;
using System;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class FriendPanelManager : MonoBehaviour
{
    public Sprite uknownUserPhoto;
    private VkApi vkapi;
    private Downloader downloader;
    public Button RefreshButton;
    public VkSettings sets;
    public Text pageNubmerDisplay;
    public Button backbtn;
    public Button frwBtn;
    public List<Transform> friendCards;
    public List<VKUser> friends = new List<VKUser>();
    private bool gotFriendsList;
    /// <summary>
    /// The page number is 1-based. Assign it through CurrentPage so the page label stays in sync.
    /// </summary>
    private int _currentPage = 1;

    private int CurrentPage
    {
        get { return _currentPage; }
        set
        {
            _currentPage = value;
            this.pageNubmerDisplay.text = _currentPage.ToString();
        }
    }
    private static FriendPanelManager _Instance;

    /// <summary>
    /// Only the first panel assigned is kept; later assignments are ignored while _Instance is set.
    /// </summary>
    public static FriendPanelManager Instance
    {
        get { return _Instance; }
        set
        {
            if (_Instance == null)
                _Instance = value;
        }
    }

    void Start()
    {
        Main.instance.compass.gameObject.SetActive(false);
        Instance = this;
        this.sets = VkApi.VkSetts;
        this.vkapi = VkApi.VkApiInstance;
        this.downloader = vkapi.gameObject.GetComponent<Downloader>();
        this.GetFriends();
    }

    /// <summary>
    /// After the list has arrived, Refresh only redraws the cards; before that, or after a failed
    /// request, it requests the list again.
    /// </summary>
    public void Refresh()
    {
        if (gotFriendsList)
        {
            PopulateCards();

        }
        else
        {
            GetFriends();
        }
    }

    /// <summary>
    /// Асинхронная функция. Получает список друзей
    /// </summary>
    public void GetFriends()
    {
        // Clearing first keeps a repeated request from adding the same friends twice.
        this.friends.Clear();
        for (int i = 0; i < friendCards.Count; i++)
        {
            friendCards[i].gameObject.SetActive(false);
            friendCards[i].gameObject.GetComponent<InviteLogic>().ResetTexture();
        }
        VKRequest getFriendsList = new VKRequest()
        {
            url = "apps.getFriendsList?extended=1&count=5000&type=invite&fields=photo_200",
            CallBackFunction = OnGetFriendsCompleted
        };
        vkapi.Call(getFriendsList);
    }

    public void OnGetFriendsCompleted(VKRequest request)
    {
        if (request.error != null)
        {
            (GameObject.FindObjectOfType(typeof (GlobalErrorHandler)) as GlobalErrorHandler).ShowNotificationAboutError(request);
            // Re-enabling Refresh lets the player retry; gotFriendsList stays false, so Refresh
            // requests the list again.
            this.RefreshButton.interactable = true;
            return;
        }
        this.gotFriendsList = true;
        var dict = Json.Deserialize(request.response) as Dictionary<string, object>;
        var response = (Dictionary<string, object>) dict["response"];
        // The response must have the shape {"response": {"items": [...]}}; any other shape throws
        // on these casts.
        List<object> items = (List<object>) response["items"];

        foreach (var item in items)
        {
            VKUser fr = VKUser.Deserialize(item);
            this.friends.Add(fr);
        }
        CheckAndDisableOrEnableButtons();
        this.PopulateCards();
    }


    /// <summary>
    /// Ceiling division with a minimum of one page. With 5 cards, 12 friends give n=2 and k=1, so 3
    /// pages; 10 friends give 2 pages; 0 friends give 1 page.
    /// </summary>
    private int GetNumberOfPages()
    {
        if (this.friends.Count < this.friendCards.Count)
            return 1;
        int n = this.friends.Count/this.friendCards.Count;
        int k = this.friends.Count%this.friendCards.Count == 0 ? 0 : 1;
        return n + k;
    }

    /// <summary>
    /// With 12 friends on 5 cards, pages 1 and 2 return 5, page 3 returns 12%5=2, and page 4
    /// returns 0. A single page returns the whole count, which is 0 for an empty list.
    /// </summary>
    private int GetNumberOfFriendsOnPages(int page)
    {
        if (page > GetNumberOfPages())
            return 0;
        if (GetNumberOfPages() == 1)
            return this.friends.Count;
        if (page >= 1 && (page < GetNumberOfPages() || this.friends.Count%this.friendCards.Count == 0))
            return this.friendCards.Count;
        if (page == GetNumberOfPages())
            return this.friends.Count%this.friendCards.Count;
        return 0;
    }

    /// <summary>
    /// Page 1 disables back and enables forward only if a later page exists. On a single page, both
    /// buttons end up disabled.
    /// </summary>
    public void CheckAndDisableOrEnableButtons()
    {
        if (this.CurrentPage == 1)
        {
            this.backbtn.interactable = false;
            this.frwBtn.interactable = GetNumberOfPages() > 1;
            return;
        }
        if (this.CurrentPage == GetNumberOfPages())
        {
            this.backbtn.interactable = true;
            this.frwBtn.interactable = false;
            return;
        }
        this.backbtn.interactable = true;
        this.frwBtn.interactable = true;
    }

    public void NextButtonClick()
    {
        if (this.CurrentPage < GetNumberOfPages())
            this.CurrentPage++;
        // Every card shows uknownUserPhoto until its new friend's photo replaces it.
        ClearCurrentPageImages();
        this.CheckAndDisableOrEnableButtons();
        this.PopulateCards();
    }

    public void BackButtonClick()
    {
        if (this.CurrentPage != 1)
            this.CurrentPage--;
        ClearCurrentPageImages();
        this.CheckAndDisableOrEnableButtons();
        this.PopulateCards();
    }

    public void DeletUserWithId(long id) {
        // If no friend has this id, Find returns null and the list stays unchanged.
        this.friends.Remove(friends.Find(i => i.id == id));
    }
    /// <summary>
    /// Closes the gap at 1-based card cardNumber by moving each later card's friend one card left.
    /// The counts come from friends, so they already reflect any removal. An empty page steps back
    /// instead. On the last page, the card after the remaining friends is cleared. On earlier
    /// pages, the last card takes friends[(CurrentPage-1)*cards + cards-1]: on page 1 with 5 cards,
    /// that is friends[4], the next page's first friend after one removal.
    /// </summary>
    public void ShiftLeft(int cardNumber = 0)
    {
        bool isLastFirstFriendsOnCurrentPage = GetNumberOfFriendsOnPages(this.CurrentPage) == 0;
        bool isLastFriendsOnCurrentPage = GetNumberOfFriendsOnPages(this.CurrentPage) == friendCards.Count;
        bool isLastPage = GetNumberOfPages() == this.CurrentPage;
        if (isLastFirstFriendsOnCurrentPage)
        {
            BackButtonClick();
            return;
        }
        for (int i = cardNumber - 1; i < GetNumberOfFriendsOnPages(this.CurrentPage) - 1; i++)
        {
            this.friendCards[i].GetComponent<InviteLogic>().friend = this.friendCards[i+1].GetComponent<InviteLogic>().friend;

        }
        if (isLastPage)
        {
            if (cardNumber != GetNumberOfFriendsOnPages(this.CurrentPage)+1)
            {
                this.friendCards[GetNumberOfFriendsOnPages(this.CurrentPage) - 1].GetComponent<InviteLogic>().friend = this.friendCards[GetNumberOfFriendsOnPages(this.CurrentPage)].GetComponent<InviteLogic>().friend;
            }
            // сбросить на всякий случай последний старый, если он не нужен
            this.friendCards[GetNumberOfFriendsOnPages(this.CurrentPage)].GetComponent<InviteLogic>().friend = null;
        }
        else
        {
            this.friendCards[GetNumberOfFriendsOnPages(this.CurrentPage) - 1].GetComponent<InviteLogic>().friend = this.friends[(this.CurrentPage - 1) * friendCards.Count + friendCards.Count - 1];
        }
    }

    public List<VKUser> GetFrinedOnPage(int page)
    {
        // The slice starts at (CurrentPage-1)*cards; with 5 cards on page 3, it starts at index
        // 10.
        int numberOfFriendsOnPages = GetNumberOfFriendsOnPages(this.CurrentPage);
        int sk = (this.CurrentPage - 1)*friendCards.Count;
        List<VKUser> friendsOfPage = new List<VKUser>();
        for (int i = 0; i < numberOfFriendsOnPages; i++)
        {
            friendsOfPage.Add(friends[sk]);
            sk++;
        }
        return friendsOfPage;
    }

    public void ClearCurrentPageImages()
    {
        foreach (var card in this.friendCards)
        {
            card.GetComponent<InviteLogic>().i.sprite = this.uknownUserPhoto;
        }
    }

    public void PopulateCards()
    {
        int numberOfFriendsOnPage = GetNumberOfFriendsOnPages(this.CurrentPage);
        // An emptied page steps back, and BackButtonClick calls PopulateCards again, so this can
        // walk back several pages. Page 1 is exempt, so an empty list clears every card.
        if (numberOfFriendsOnPage == 0 && this.CurrentPage != 1)
        {
            this.BackButtonClick();
            return;
        }
        List<VKUser> frnds = GetFrinedOnPage(this.CurrentPage);
        for (int i = 0; i < numberOfFriendsOnPage; i++)
        {
            friendCards[i].GetComponent<InviteLogic>().friend = frnds[i];
        }
        if (numberOfFriendsOnPage < friendCards.Count)
        {
            // Cards past the page's count get a null friend.
            for (int i = numberOfFriendsOnPage; i < friendCards.Count; i++)
            {
                friendCards[i].GetComponent<InviteLogic>().friend = null;
            }
        }
    }

    public void OnDisable()
    {
        foreach (var vkFriedImage in FriendManager.fImages)
        {
            // Destroying the shared placeholder asset would break every card, so only downloaded
            // sprites are destroyed.
            if (vkFriedImage.Img != this.uknownUserPhoto)
                Destroy(vkFriedImage.Img);
        }
        // Clearing keeps already destroyed sprites from being destroyed again on the next disable.
        FriendManager.fImages.Clear();
    }

    public void CloseWindow()
    {
        // Reverses Start: hides the parent window and turns the compass back on.
        this.transform.parent.gameObject.SetActive(false);
        Main.instance.compass.gameObject.SetActive(true);
    }
}
