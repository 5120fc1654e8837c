/*
 * Boots the app and switches it between the start screen and the game screen. Start sets runtime
 * options, loads settings from Storage and then the player's UserVO from stored values. It then
 * initializes the Game component, scales the compass sprite to the camera, shows the start screen,
 * and sets up languages, banner ads and the timer hook. Progress is saved on quit, on pause and
 * before a manual close. The Escape key is routed to the dialogs. Errors can be queued from any
 * thread and are logged later through the Invoker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class Main : MonoBehaviour {
	#region vars
	/// <summary>
	/// Sprite shown on the start screen and hidden during play; it is scaled once at startup by
	/// setCompassPosition.
	/// </summary>
	public Transform compass;
	public GameObject gamePanelUI;
	public GameObject startPanelUI;
	public GameObject startTopRightPanelUI;
	public UserVO userVO;
	public Game game;
	public GameObject root;
	public static bool isLocal = false;

	/// <summary>
	/// Guarded by a lock in both addErrorVO and execErrorVO, so errors can be added while a drain
	/// is running.
	/// </summary>
	private Queue<ErrorVO> errors = new Queue<ErrorVO> ();
	#endregion
	
	#region start
	/// <summary>
	/// Visible world height and width of the main orthographic camera, recomputed by
	/// setCompassPosition and getScaleToScreen.
	/// </summary>
	public static float worldScreenHeight = 0;
	public static float worldScreenWidth;
	public static Main instance; 
	
	public Image soundOffImage;
	public ParticleSystem[] saluts;
	public Button btnRate;
	
	private void Start() {
		// Assigned first so that anything reached from the calls below can already use
		// Main.instance.
		instance = this;
		
		Application.runInBackground = true;
		DOTween.Init (true, true, LogBehaviour.Verbose).SetCapacity (200, 10);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Must run before invalidateSoundImage, which reads Storage.soundOn.
		Storage.load ();
		
		invalidateSoundImage ();
		
		// Пользователь
		userVO = new UserVO ();
		userVO.loadFromStorage ();
		
		// Создаю игру
		game = this.gameObject.GetComponent<Game> ();
		// Game is initialized before showStartScreen, which calls game.stop and game.hide.
		game.init ();
		
		// Make compass appropriate size
		setCompassPosition ();
		
		// DBase
		new DBase ();
		
		showStartScreen ();
		
		LM.init ();
		
		AdMobBanner.init ();
		
		Timer.onSecondTickCallback += onTimer;
	}
	
	public void setAutoLanguage()
	{
		DBase.instance.init (LM.currentLanguage.languageCode);
		Dialogs.instance.closeCurrentDialog();
		Dialogs.instance.showHourBonusDialog ();
	}
	
	public void changeLanguage(string shortName)
	{
		DBase.instance.init (shortName);
		LM.changeLanguage (shortName);
		
		Dialogs.instance.closeCurrentDialog();
		Dialogs.instance.showHourBonusDialog ();
	}
	
	private void test() {
	}
	#endregion
	
	private void onTimer() {
	}
	
	#region salut
	public void runSalut() {
		for (int i = 0; i < saluts.Length; i ++) {
			saluts[i].Play ();
		}
	}
	#endregion
	
	#region Звук
	private void invalidateSoundImage() {
		soundOffImage.gameObject.SetActive (!Storage.soundOn);
	}
	
	public void switchSoundOn() {
		Storage.soundOn = !Storage.soundOn;
		invalidateSoundImage();
	}
	#endregion
	
	#region Compass
	// Применить размер компаса
	private void setCompassPosition() {
		getScaleToScreen (compass);
		var renderer = compass.GetComponent<SpriteRenderer> ();
		var scale = new Vector3 (1, 1, 1);
		if (renderer == null) {
			return;
		}
		var textureHeight = renderer.sprite.bounds.size.y;
		
		worldScreenHeight = Camera.main.orthographicSize * 2;
		worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;	
		
		// Размер компаса по высоте
		var scaleValue = worldScreenHeight / textureHeight / 2;
		
		scale.y = scale.x = scaleValue;
		compass.localScale = scale;
		
	}
	#endregion
	
	#region Войти \ выйти в игру
	public void startGame() {
		// There are two gates before play: at least one life, then the level-step check. Either
		// failure opens its dialog and leaves the start screen as it is.
		if (userVO.life < 1) {
			Dialogs.instance.showWaitLifeDialog ();
			return;	
		}
		
		if (!userVO.checkLevelStep ()) {
			Dialogs.instance.showLevelStepDialog ();
			return;		
		}
		
		game.start ();
		game.show ();
		
		compass.gameObject.SetActive (false);
		startPanelUI.SetActive (false);
		gamePanelUI.SetActive (true);
		LM.translateUI (gamePanelUI);
		
		startTopRightPanelUI.SetActive (false);
	}
	
	public void applicationClose() {
		StartCoroutine (this._applicationClose());
	}
	
	/// <summary>
	/// Saves and closes the dialog first, then waits half a second of scaled time before quitting.
	/// </summary>
	IEnumerator _applicationClose() {
		save ();
		Dialogs.instance.closeCurrentDialog();
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}
	
	public void save() {
		if (userVO != null) {
			userVO.saveToStorage();	
		}
		Storage.save ();
	}
	
	/**
	 * Приветственный экран
	 */
	public void showStartScreen () {
		game.stop ();
		game.hide ();
		
		compass.gameObject.SetActive (true);
		gamePanelUI.SetActive (false);
		startPanelUI.SetActive (true);
		
		startTopRightPanelUI.SetActive (true);
	}
	#endregion
	#region Полезное
	private Vector3 getScaleToScreen (Transform s) {
		var renderer = s.GetComponent<SpriteRenderer> ();
		var scale = new Vector3 (1, 1, 1);
		if (renderer == null) {
			return scale;	
		}
		var textureWidth = renderer.sprite.bounds.size.x;
		var textureHeight = renderer.sprite.bounds.size.y;
		
		worldScreenHeight = Camera.main.orthographicSize * 2;
		// Example: a height of 10 on a 1080x1920 portrait screen gives 10 / 1920 * 1080 = 5.625.
		worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;	
		
		scale.x = worldScreenWidth / textureWidth;
		scale.y = worldScreenHeight / textureHeight;
		
		return scale;
	}
	#endregion
	
	#region Rate
	public void openMarketApplication() {
		SamiyActivity.openMarketApplication ();
		
		Storage.isRate = true;
		btnRate.gameObject.SetActive (false);
	}
	#endregion
	void OnApplicationQuit() {
		save ();
	}
	
	/// <summary>
	/// Unity calls this both on pause and on resume, so progress is written each time.
	/// </summary>
	void OnApplicationPause() {
		save ();
	}
	
	// Back button
	void Update () {
		// On app close
		if (Input.GetKeyDown (KeyCode.Escape)) {
			backClick ();
		}
	}
	
	/// <summary>
	/// With a dialog open, this only closes it. Otherwise it asks to stop the game while playing,
	/// or to exit the app.
	/// </summary>
	public void backClick () {
		if (!Dialogs.instance.isShowing()) {
			if (game.isPlaying) {
				Dialogs.instance.showStopGameDialog();
			} else {
				Dialogs.instance.showExitDialog();
			}
		} else {
			Dialogs.instance.closeCurrentDialog();
		}
	}
	
	public void stopGame () {
		game.stop ();
		showStartScreen ();
		Dialogs.instance.closeCurrentDialog ();
	}

	public void addErrorVO(ErrorVO value) {
		lock(errors) {
			errors.Enqueue(value);
		}
		
		// Each call schedules one run, but a single run logs and clears every queued error, so
		// later runs can find the queue empty.
		Invoker.instance.Add (execErrorVO);
	}
	
	private void execErrorVO() {
		if (errors.Count > 0) {
			lock (errors) {
				foreach (var errorVO in errors) {
					Debug.LogError ("Main.execErrorVO.id=" + errorVO.id + ": " + errorVO.message);
				}
				errors.Clear ();	
			}
		}	
	}
}
