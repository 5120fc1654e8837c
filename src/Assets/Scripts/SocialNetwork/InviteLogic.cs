/*
 * A friend card that sends VK apps.sendRequest calls for the friend it holds. Invite sends an
 * invite request, and its reply removes that friend from FriendPanelManager and rebuilds the
 * cards. SendNotificationToAdmin sends a request whose reply is shown through GlobalErrorHandler,
 * either as an error or as a message. A card with no friend deactivates itself at Start.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using UnityEngine.UI;

public class InviteLogic : FriendManager {
  public int CardNumber;

    public void Start() {
        if (friend == null)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SendNotificationToAdmin()
    {
        var request = new VKRequest()
        {
            url = "apps.sendRequest?user_id=" + friend.id + "&text=hello_from_vk_plugin2&type=request&name=sayhello1",
            CallBackFunction = OnNotificationToAdminSent
        };
        VkApi.VkApiInstance.Call(request);
    }

    public override void Invite() {
        if (friend != null) {
            var request = new VKRequest() {
                url =
                "apps.sendRequest?user_id=" + friend.id + "&text=Новая викторина Вконтакте бросает тебе вызов! Установи игру прямо сейчас!&type=invite&name=maininvite",
                CallBackFunction = this.OnAppSendRequest
            };
            VkApi.VkApiInstance.Call(request);
        }
    }

  public override void OnAppSendRequest(VKRequest r)
    {
         base.OnAppSendRequest(r);
        var friendPanelManager = FriendPanelManager.Instance;
        // The friend is deleted before the cards are repopulated, so the invited friend's card
        // disappears.
        friendPanelManager.DeletUserWithId(friend.id);
        friendPanelManager.PopulateCards();
    }
    private void OnNotificationToAdminSent(VKRequest r)
    {
        string error = string.Empty;
        // Any exception while reading the error code, such as a missing error object, counts as no
        // error, and the response is then shown as a message.
        try
        {
            error = r.error.error_code;
        }
        catch
        {
            error = string.Empty;
        }
        if (!string.IsNullOrEmpty(error))
        {
            GlobalErrorHandler.GEHInstance.ShowNotificationAboutError(r);
            return;
        }
        GlobalErrorHandler.GEHInstance.notification.ShowMessage(r.response);
       
        
    }

    public void StopGear() {
    }

public void ResetTexture()
{
        var friendPanelManager = FindObjectOfType<FriendPanelManager>();
        var uknownPhoto = friendPanelManager.uknownUserPhoto;
        // The texture is destroyed only when the sprite is not the shared unknown-user photo, so
        // that placeholder stays usable by other cards.
        if (this.i.sprite != null && this.i.sprite != uknownPhoto)
        {
            Destroy(this.i.sprite.texture);
        }
        this.i.sprite = uknownPhoto;
    }
}
