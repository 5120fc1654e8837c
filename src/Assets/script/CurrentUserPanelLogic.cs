/*
 * Shows the current VK user's name and photo on a panel, or a guest entry when nobody is logged
 * in. UpdateCurrentUser sends a users.get request for photo_200. OnGotUserData then passes the
 * first user in the response to SetUp. SetUp writes the name and either downloads the photo or
 * uses the unknown-user sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class CurrentUserPanelLogic : MonoBehaviour
{
    private VKRequest _getUserDataRequest;
    private VKUser _me;
    public Image image;
    public Sprite uknownUser;
    public Text UserName;

    /// <summary>
    /// The setter relabels the child button, so first_name must not be null here.
    /// </summary>
    public VKUser me
    {
        get { return _me; }
        set
        {
            _me = value;
            SetUpButtons();
        }
    }

    private void SetUpButtons()
    {
        Button b = GetComponentInChildren<Button>();
        b.GetComponent<Text>().text = me.first_name.Contains("Гость") ? "Войти через ВК" : "Выйти из ВК";
    }

    public void Start()
    {
        if (VkApi.VkApiInstance.IsUserLoggedIn == false)
        {
            SetUp(new VKUser(){photo_200=String.Empty,first_name = "ГОСТЬ",last_name=String.Empty});
        }
    }
    public void SetUp(VKUser u)
    {
        // The download callback ignores its argument array and uses only the texture.
        Action < WWW, object[] > setUpUIImage = (www, objarray) => { this.setUpImage(www.texture); };
        UserName.text = u.first_name + " " + u.last_name;
        if (String.IsNullOrEmpty(u.photo_200) == false)
        {
            VkApi.Downloader.download(u.photo_200, setUpUIImage);
        }
        else {
            image.sprite = uknownUser;
        }
    }

    private void OnGotUserData(VKRequest request)
    {
        if (request.error != null)
        {
            (UnityEngine.GameObject.FindObjectOfType(typeof(GlobalErrorHandler)) as GlobalErrorHandler).ShowNotificationAboutError(request);
        }
        else
        {
            Dictionary<string, object> dict = Json.Deserialize(request.response) as Dictionary<string, object>;
            List<object> array = (List<object>) dict["response"];
            // Only the first user is read, because the request asks for a single id.
            this.SetUp(VKUser.Deserialize(array[0]));
        }
    }

    public void setUpImage(Texture2D photo)
    {
        // The 200×200 rect matches photo_200, and Sprite.Create needs the texture to be at least
        // that large.
        image.sprite = Sprite.Create(photo, new Rect(0, 0, 200, 200), new Vector2(0.5f, 0.5f));
    }

    public void UpdateCurrentUser()
    {
        _getUserDataRequest = new VKRequest()
        {
            url = "users.get?user_ids=" + VkApi.CurrentToken.user_id + "&fields=photo_200",
            CallBackFunction = OnGotUserData,
            
        };

        // When nobody is logged in, the request is built but never sent, and the panel is hidden
        // instead.
        if (VkApi.VkApiInstance.IsUserLoggedIn == true)
        {
            VkApi.VkApiInstance.Call(_getUserDataRequest);
        }
        else {
            this.gameObject.SetActive(false);
        }


    }
}
