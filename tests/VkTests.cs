using static PlayerRun;
using static VkData;

public static class VkData
{
	public const string ru = "SETTINGS.SETTINGS_LANGUAGE=ru";
	public const string token = "VkToken={\"access_token\":\"t\",\"user_id\":1}";
	public const string user = "/Canvas/Start/CurrentUserPanel/UserName: Иван Петров\n";
}

public class VkLoginTests
{
	[Fact]
	public void vkButtonsShowInRussianOnceOnlineAndHideInEnglish()
	{
		// In English the VK buttons are hidden; switching to Russian shows them along with the
		// login panel. After the panel is closed and the language goes back to English, invite and
		// user panels hide again.
		var output = play(data("SETTINGS.SETTINGS_LANGUAGE=en"), "wait 2", "screen", "Main.changeLanguage ru", "wait 2", "screen",
			"VKLoginWindowCanceButton.CloseWindow", "screen", "Main.changeLanguage en", "wait 0.5", "screen");
		Assert.DoesNotContain("/Canvas/Start/VkGourpsButton\n", screen(output, 0));
		foreach (var shown in new[] { "/Canvas/Start/VkGourpsButton\n", "/Canvas/Start/InviteFriendsButton\n", "/Canvas/Start/CurrentUserPanel\n", "/Canvas/VkLoginPanel\n" })
			Assert.Contains(shown, screen(output, 1));
		Assert.DoesNotContain("/Canvas/VkLoginPanel\n", screen(output, 2));
		Assert.DoesNotContain("/Canvas/Start/InviteFriendsButton\n", screen(output));
		Assert.DoesNotContain("/Canvas/Start/CurrentUserPanel\n", screen(output));
		// The server is started and killed at once, so its port is closed and the player is
		// offline; the groups button then stays hidden.
		var offline = new Server();
		offline.Dispose();
		Assert.DoesNotContain("/Canvas/Start/VkGourpsButton\n", screen(play(data(ru), offline, "wait 2", "screen")));
	}

	[Fact]
	public void loginWindowSignsInAndTheTokenIsKept()
	{
		var data = PlayerRun.data(ru);
		// Pressing login on the login panel signs in, shows the user's name and photo, and closes
		// the panel.
		var output = play(data, "wait 2", "screen", "LoginButtonController.onLogin", "wait 2", "screen");
		Assert.Contains("/Canvas/VkLoginPanel/login\n", screen(output, 0));
		Assert.Contains(user, screen(output));
		Assert.Contains("/Canvas/Start/CurrentUserPanel/image <http://vk.example/photo/1.jpg>\n", screen(output));
		Assert.DoesNotContain("/Canvas/VkLoginPanel\n", screen(output));
		// A second run on the same folder starts signed in, so the token was kept.
		var next = screen(play(data, "wait 2", "screen"));
		Assert.Contains(user, next);
		Assert.DoesNotContain("/Canvas/VkLoginPanel\n", next);
	}

	[Fact]
	public void logoutShowsGuestAndPressedAgainSignsIn()
	{
		// One logout press shows a guest; pressing the same button again signs back in.
		var output = play(data(ru, token), "wait 2", "screen", "LogoutButtonController.onClick", "wait 0.5", "screen",
			"LogoutButtonController.onClick", "wait 2", "screen");
		Assert.Contains(user, screen(output, 0));
		// The guest name line ends with a space before the newline.
		Assert.Contains("/Canvas/Start/CurrentUserPanel/UserName: Гость \n", screen(output, 1));
		Assert.Contains("/Canvas/Start/CurrentUserPanel/image <uknownUser>\n", screen(output, 1));
		Assert.Contains(user, screen(output));
	}
}

public class VkSocialTests
{
	[Fact]
	public void joiningGroupsTurnsButtonsToOpenTheirPages()
	{
		var data = PlayerRun.data(ru);
		// The first press on each group button joins it and turns its text to ОТКРЫТЬ; the second
		// press opens the group page as a URL.
		var output = play(data, "wait 1", "GroupsButtonLogic.OnClick", "wait 1", "VkGroupsLogic.OnSuButtonClick", "VkGroupsLogic.OnVkGamesButtonClick",
			"wait 1", "screen", "VkGroupsLogic.OnSuButtonClick", "VkGroupsLogic.OnVkGamesButtonClick", "GroupsCloseButton.CloseWindow", "screen");
		Assert.Contains("/Canvas/GroupsPanel/SamyUmnyBnt/text: ОТКРЫТЬ\n", screen(output, 0));
		Assert.Contains("/Canvas/GroupsPanel/VkGamesBnt/text: ОТКРЫТЬ\n", screen(output, 0));
		Assert.Contains("OpenURL: https://vk.com/club69774613\n", output);
		Assert.Contains("OpenURL: https://vk.com/vkgames\n", output);
		Assert.DoesNotContain("/Canvas/GroupsPanel\n", screen(output));
		// A new run on the same folder shows both buttons already joined.
		var next = screen(play(data, "wait 1.5", "GroupsButtonLogic.OnClick", "wait 1", "screen"));
		Assert.Contains("/Canvas/GroupsPanel/SamyUmnyBnt/text: ОТКРЫТЬ\n", next);
		Assert.Contains("/Canvas/GroupsPanel/VkGamesBnt/text: ОТКРЫТЬ\n", next);
	}

	[Fact]
	public void inviteDialogPagesFriendsAndInvitesThem()
	{
		const string panel = "/Canvas/FriendsInviteDialog/FriendPanel/";
		// Friends are paged three cards at a time: the first page has no back button, and page 2
		// holds only two cards.
		var output = play(data(ru), "wait 1", "InviteButton.OpenFriendsWindow", "wait 1.5", "screen", "FriendPanelManager.NextButtonClick", "wait 0.5", "screen",
			"FriendPanelManager.BackButtonClick", panel + "card1 InviteLogic.Invite", "wait 0.5", "screen",
			panel + "card1 InviteLogic.SendNotificationToAdmin", "wait 0.5", "FriendPanelManager.CloseWindow", "screen");
		Assert.Contains(panel + "card1/photo <http://vk.example/photo/2.jpg>\n", screen(output, 0));
		Assert.Contains(panel + "card3/photo <http://vk.example/photo/4.jpg>\n", screen(output, 0));
		Assert.Contains(panel + "backbtn [disabled]\n", screen(output, 0));
		Assert.Contains(panel + "card2/photo <http://vk.example/photo/6.jpg>\n", screen(output, 1));
		Assert.DoesNotContain(panel + "card3\n", screen(output, 1));
		Assert.Contains(panel + "pageNubmerDisplay: 2\n", screen(output, 1));
		// After going back and inviting card 1, cards 1 and 3 show photos 3 and 5 instead of 2 and
		// 4.
		Assert.Contains(panel + "card1/photo <http://vk.example/photo/3.jpg>\n", screen(output, 2));
		Assert.Contains(panel + "card3/photo <http://vk.example/photo/5.jpg>\n", screen(output, 2));
		// The admin notification's raw response is shown as the notification text.
		Assert.Contains("/Canvas/GlobalErrorHandler/notification/text: {\"response\":2}\n", screen(output));
		Assert.DoesNotContain("/Canvas/FriendsInviteDialog\n", screen(output));
	}

	[Fact]
	public void vkErrorIsShownAsNotification()
	{
		// Logging out after the window opens makes the friends request go without a token, and
		// VK's error 5 appears as a notification.
		var output = play(data(ru, token), "wait 1.5", "InviteButton.OpenFriendsWindow", "wait 1", "LogoutButtonController.onClick",
			"FriendPanelManager.GetFriends", "wait 0.5", "screen");
		Assert.Contains("/Canvas/GlobalErrorHandler/notification/text: Ошибка ВК 5: User authorization failed: no access_token passed.\n", screen(output));
	}
}

public class VkProgressTests
{
	[Fact]
	public void progressGoesToTheGameServerAndComesBackWithBonus()
	{
		// One server serves both runs, so state it keeps from the first run is still there for the
		// second.
		using (var server = new Server())
		{
			var data = PlayerRun.data(ru);
			// Two 50-money exchanges, one signed in and one after logout, leave 400 saved.
			var output = play(data, server, "wait 1", "LoginButtonController.onLogin", "wait 2", "ChangeMoneyToLifeDialog.changeMoneyToLife 0",
				"wait 0.5", "LogoutButtonController.onClick", "ChangeMoneyToLifeDialog.changeMoneyToLife 0");
			Assert.Contains("Bad data from server\n", output);
			Assert.Equal("400", saved(data)["UserVO.STORAGE_MONEY"]);
			// Signing in again brings back 950 money and 90 lives, both shown and saved.
			output = play(data, server, "wait 1", "LoginButtonController.onLogin", "wait 3", "screen", "LogoutButtonController.onClick",
				"ChangeMoneyToLifeDialog.changeMoneyToLife 0", "wait 0.5", "LogoutButtonController.onClick", "wait 2");
			Assert.Contains("/Canvas/TopPanel/moneyText: 950\n", screen(output));
			Assert.Contains("/Canvas/TopPanel/lifeText: 90\n", screen(output));
			Assert.Equal("950", saved(data)["UserVO.STORAGE_MONEY"]);
			Assert.Equal("90", saved(data)["UserVO.STORAGE_LIFE"]);
		}
	}
}
