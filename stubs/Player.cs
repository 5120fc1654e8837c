// Stand-in for the Unity player: builds the game's scene in code (the scene asset isn't part of this code), runs its
// frames in real time and takes typed commands for the player's clicks, one a line on standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.calroRix.VkUnityPlugin;
using OnePF;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	private static float waitUntil;

	static void Main()
	{
		load();
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string read;
			while ((read = Console.ReadLine()) != null)
				lines.Add(read);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!Application.quitting)
		{
			frame();
			string line;
			if (Time.time < waitUntil)
				continue;
			if (lines.TryTake(out line))
				command(line);
			else if (lines.IsCompleted)
				Application.Quit();
		}
		MonoBehaviour.quit();
	}

	private static void frame()
	{
		MonoBehaviour.frame();
		Thread.Sleep(20);
	}

	// Lets the game run that long
	public static void run(float seconds)
	{
		float end = Time.time + seconds;
		while (Time.time < end)
			frame();
	}

	public static void command(string line)
	{
		Console.WriteLine("> " + line);
		var words = line.Trim().Split(new[] { ' ' }, 2);
		try
		{
			switch (words[0])
			{
			case "":
				return;
			case "wait":
				waitUntil = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
				return;
			case "key":
				Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				return;
			case "screen":
				screen(null);
				return;
			case "quit":
				Application.Quit();
				return;
			}
			string path = null;
			if (words[0].StartsWith("/"))
			{
				path = words[0];
				words = words[1].Split(new[] { ' ' }, 2);
			}
			call(path, words[0].Split('.'), words.Length > 1 ? words[1].Trim() : null);
		}
		catch (Exception e)
		{
			Debug.LogError(e.GetBaseException().Message);
		}
	}

	// Does what a button wired to Type.method does
	private static void call(string path, string[] name, string argument)
	{
		int number;
		object value = argument == null ? null : int.TryParse(argument, out number) ? (object)number : argument;
		// Unlike a Unity button, whose persistent call names its own target object, the stub finds
		// the class by name among types outside any namespace and takes the first component of it
		// on the scene, active ones first, unless a leading /path picks the object; an argument
		// that parses as int is passed as int, any other as string.
		var type = typeof(Player).Assembly.GetTypes().First(t => t.Name == name[0] && t.Namespace == null);
		var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).First(m =>
		{
			var p = m.GetParameters();
			return m.Name == name[1] && (value == null ? p.All(q => q.IsOptional) : p.Length > 0 && p[0].ParameterType.IsInstanceOfType(value) && p.Skip(1).All(q => q.IsOptional));
		});
		object target = method.IsStatic ? null : GameObject.scene.Where(o => path == null || Utils.GetGameObjectPath(o) == path)
			.Select(o => o.GetComponent(type)).Where(c => c != null).OrderBy(c => !c.gameObject.activeInHierarchy).First();
		var args = method.GetParameters().Select((p, i) => i == 0 && value != null ? value : p.DefaultValue).ToArray();
		try
		{
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(e.InnerException);
		}
	}

	// Each active object by its path, with its text; buttons that can't be pressed and faded objects marked so
	private static void screen(Transform parent)
	{
		foreach (var o in GameObject.scene.Where(o => o.transform.parent == parent && o.activeSelf))
		{
			var text = o.GetComponent<Text>();
			var button = o.GetComponent<Button>();
			var image = o.GetComponent<Image>();
			Console.WriteLine(Utils.GetGameObjectPath(o) + (text != null ? ": " + text.text.Replace("\n", " ") : string.Empty)
				+ (image != null && image.sprite != null ? " <" + image.sprite.name + ">" : string.Empty)
				+ (button != null && !button.interactable ? " [disabled]" : string.Empty)
				+ (o.components.OfType<Graphic>().Any(g => g.color.a == 0) ? " [faded]" : string.Empty));
			screen(o.transform);
		}
	}

	// Finds the object at the path, made with its parents where missing
	private static GameObject go(string path, bool active = true)
	{
		var o = GameObject.scene.FirstOrDefault(g => Utils.GetGameObjectPath(g) == path);
		if (o == null)
		{
			int slash = path.LastIndexOf('/');
			var parent = slash > 0 ? go(path.Substring(0, slash)).transform : null;
			o = new GameObject(path.Substring(slash + 1));
			o.transform.parent = parent;
		}
		if (!active)
			o.SetActive(false);
		return o;
	}

	private static T add<T>(string path, bool active = true) where T : Component
	{
		var o = go(path, active);
		return o.GetComponent<T>() ?? o.AddComponent<T>();
	}

	// Gives each public field still empty an object of its own under the path, named by the field
	private static T wire<T>(T component, string path) where T : Component
	{
		// Unity fills such fields from the scene and the project's assets; here an empty field
		// gets a new object under the path, or, for an AudioClip or Sprite, a blank asset named
		// after the field.
		foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(component) == null))
		{
			var type = field.FieldType;
			var o = field.Name == "ui" ? component.gameObject : typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) ? go(path + "/" + field.Name) : null;
			if (type == typeof(GameObject))
				field.SetValue(component, o);
			else if (o != null)
				field.SetValue(component, o.GetComponent(type) ?? o.AddComponent(type));
			else if (type == typeof(AudioClip) || type == typeof(Sprite))
			{
				var asset = (UnityEngine.Object)Activator.CreateInstance(type);
				asset.name = field.Name;
				field.SetValue(component, asset);
			}
		}
		return component;
	}

	private static Button button(string path, string caption = null)
	{
		if (caption != null)
			add<Text>(path + "/text").text = caption;
		return add<Button>(path);
	}

	public static void load()
	{
		var main = add<global::Main>("/Main");
		var game = main.game = add<Game>("/Main");
		var viewers = add<ViewersHelp>("/Main");
		add<AudioSource>("/Main");
		add<Timer>("/Timer");
		add<Invoker>("/Invoker");
		add<Camera>("/Camera");
		var compass = add<SpriteRenderer>("/compass");
		// The compass sprite is made from a blank 512 by 512 texture, not the project's image.
		compass.sprite = Sprite.Create(new Texture2D(512, 512), new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));
		main.compass = compass.transform;
		main.root = go("/Canvas");
		main.startPanelUI = go("/Canvas/Start");
		main.btnRate = button("/Canvas/Start/btnRate");
		main.startTopRightPanelUI = go("/Canvas/TopRight");
		main.soundOffImage = add<Image>("/Canvas/TopRight/soundOffImage");
		main.saluts = new[] { 1, 2 }.Select(i =>
		{
			add<Renderer>("/Canvas/salut" + i);
			add<ParticleSortLayerScript>("/Canvas/salut" + i);
			return add<ParticleSystem>("/Canvas/salut" + i);
		}).ToArray();
		wire(add<TopPanel>("/Canvas/TopPanel"), "/Canvas/TopPanel");

		// Игра
		main.gamePanelUI = game.gamePanel = go("/Canvas/Game");
		viewers.answersPanel = go("/Canvas/Game/answers");
		game.answersButton = Enumerable.Range(1, 4).Select(i => button("/Canvas/Game/answers/answer" + i)).ToList();
		game.answersUI = game.answersButton.Select(b => add<Text>(Utils.GetGameObjectPath(b.gameObject) + "/text")).ToList();
		foreach (var b in game.answersButton)
		{
			b.gameObject.AddComponent<Animator>();
			b.gameObject.AddComponent<Image>();
		}
		wire(game, "/Canvas/Game");
		viewers.viewersHelpPanel = go("/Canvas/Game/viewersHelp", false);
		viewers.answerTexts = Enumerable.Range(1, 4).Select(i => add<Text>("/Canvas/Game/viewersHelp/answer" + i)).ToArray();
		viewers.answerSliders = Enumerable.Range(1, 4).Select(i => add<Slider>("/Canvas/Game/viewersHelp/answer" + i)).ToArray();
		wire(viewers, "/Canvas/Game/viewersHelp");

		// Диалоги
		var dialogs = add<Dialogs>("/Canvas/Dialogs");
		foreach (var name in new[] { "winLevel", "winMoney", "winPercentTrueAnswer", "winPercentFalseAnswer", "winTrueAnswer" })
			typeof(Dialogs).GetField(name).SetValue(dialogs, add<Text>("/Canvas/Dialogs/winDialog/" + name));
		dialogs.alertDialogCaption = add<Text>("/Canvas/Dialogs/alertDialog/caption");
		dialogs.alertDialogButtonCaption = add<Text>("/Canvas/Dialogs/alertDialog/button");
		add<LevelPanel>("/Canvas/Dialogs/levelsDialog").levelsBg = Enumerable.Range(0, 10).Select(i => add<Image>("/Canvas/Dialogs/levelsDialog/level" + i)).ToArray();
		var dialogComponents = new Dictionary<string, Type> {
			{ "bonusWhellDialog", typeof(BonusWhellPanel) }, { "buyMoneyDialog", typeof(BuyMoneyDialog) }, { "changeMoneyToLifeDialog", typeof(ChangeMoneyToLifeDialog) },
			{ "hourBonusDialog", typeof(HourBonusDialog) }, { "levelsDialog", typeof(LevelPanel) }, { "levelStepDialog", typeof(LevelStepDialog) },
			{ "loseDialog", typeof(LoseDialog) }, { "waitLifeDialog", typeof(WaitLifeDialog) } };
		foreach (var pair in dialogComponents)
		{
			var o = go("/Canvas/Dialogs/" + pair.Key);
			wire(o.GetComponent(pair.Value) ?? o.AddComponent(pair.Value), "/Canvas/Dialogs/" + pair.Key);
		}
		foreach (var field in wire(dialogs, "/Canvas/Dialogs").GetType().GetFields().Where(f => f.FieldType == typeof(GameObject)))
			((GameObject)field.GetValue(dialogs)).SetActive(false);

		// Магазин
		add<Billing>("/Billing");
		add<OpenIABEventManager>("/OpenIABEventManager");

		// ВКонтакте
		add<VkApi>("/VkApi");
		add<Downloader>("/VkApi");
		var vk = add<VkMainController>("/Canvas/VK");
		vk.VkLoginPanel = add<LoginPanelColse>("/Canvas/VkLoginPanel", false).gameObject;
		button("/Canvas/VkLoginPanel/login", "Войти через ВК").gameObject.AddComponent<LoginButtonController>();
		button("/Canvas/VkLoginPanel/buttons/cancel", "Отмена").gameObject.AddComponent<VKLoginWindowCanceButton>();
		vk.CurrentUserPanel = wire(add<CurrentUserPanelLogic>("/Canvas/Start/CurrentUserPanel", false), "/Canvas/Start/CurrentUserPanel").gameObject;
		add<Text>("/Canvas/Start/CurrentUserPanel/logout");
		button("/Canvas/Start/CurrentUserPanel/logout").gameObject.AddComponent<LogoutButtonController>();
		var groups = add<GroupsButtonLogic>("/Canvas/Start/VkGourpsButton", false);
		vk.VkGourpsButton = groups.gameObject;
		var groupsPanel = add<VkGroupsLogic>("/Canvas/GroupsPanel", false);
		groups.GroupsPanel = groupsPanel.gameObject;
		groupsPanel.SamyUmnyBnt = button("/Canvas/GroupsPanel/SamyUmnyBnt", "ВСТУПИТЬ");
		groupsPanel.VkGamesBnt = button("/Canvas/GroupsPanel/VkGamesBnt", "ВСТУПИТЬ");
		button("/Canvas/GroupsPanel/close", "Закрыть").gameObject.AddComponent<GroupsCloseButton>();
		var invite = add<InviteButton>("/Canvas/Start/InviteFriendsButton", false);
		vk.InviteFriendsButton = invite.gameObject;
		invite.FriendsInviteDialog = go("/Canvas/FriendsInviteDialog", false).transform;
		var friends = add<FriendPanelManager>("/Canvas/FriendsInviteDialog/FriendPanel");
		friends.friendCards = Enumerable.Range(1, 3).Select(i =>
		{
			var card = add<InviteLogic>("/Canvas/FriendsInviteDialog/FriendPanel/card" + i);
			card.CardNumber = i;
			card.i = add<Image>("/Canvas/FriendsInviteDialog/FriendPanel/card" + i + "/photo");
			return card.transform;
		}).ToList();
		wire(friends, "/Canvas/FriendsInviteDialog/FriendPanel").pageNubmerDisplay.text = "1";
		var errors = wire(add<GlobalErrorHandler>("/Canvas/GlobalErrorHandler"), "/Canvas/GlobalErrorHandler");
		wire(errors.notification, "/Canvas/GlobalErrorHandler/notification").gameObject.SetActive(false);
	}
}
