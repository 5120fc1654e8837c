/*
 * Keeps a fixed set of dialog panels from the scene, wraps each in a Dialog object, and opens them
 * through named show methods that other scripts reach through the static instance. Every open
 * pushes the dialog onto openedDialogs and every close removes it, so closeCurrentDialog always
 * targets the dialog opened most recently. A compass that is visible when dialogs start opening is
 * hidden, and it comes back once the last tracked dialog closes. Some show methods first pause a
 * running game and pass Game.instance.resume as the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class Dialogs : MonoBehaviour
{
        public GameObject exitDialog;
        public GameObject stopGameDialog;


        public GameObject winDialog;
        public Text winLevel;
        public Text winMoney;
        public Text winPercentTrueAnswer;
        public Text winPercentFalseAnswer;
        public Text winTrueAnswer;

        public GameObject loseDialog;
        public GameObject alertDialog;
        public Text alertDialogCaption;
        public Text alertDialogButtonCaption;

        public GameObject shopDialog;
        public GameObject bonusWhellDialog;
        public GameObject levelsDialog;

        public GameObject buyMoneyDialog;
        public GameObject changeMoneyToLifeDialog;
        public GameObject waitLifeDialog;
	public GameObject multTwoDialog;

	public GameObject hourBonusDialog;
	public GameObject smartBonusDialog;

	public GameObject levelStepDialog;
	public GameObject removeAdDialog;
	public GameObject languageDialog;

        private Dialog _exitDialog;
        private Dialog _stopGameDialog;
        private Dialog _winDialog;
        private Dialog _loseDialog;
        private Dialog _alertDialog;
        private Dialog _bonusWhellDialog;
        private Dialog _levelsDialog;
        private Dialog _buyMoneyDialog;
        private Dialog _changeMoneyToLifeDialog;
        private Dialog _waitLifeDialog;
        private Dialog _multTwoDialog;
	private Dialog _hourBonusDialog;
	private Dialog _smartBonusDialog;
	private Dialog _levelStepDialog;
	private Dialog _removeAdDialog;
	private Dialog _languageDialog;

        /// <summary>
        /// Set in Start, so it stays null for any script that reads it before this component's
        /// Start has run.
        /// </summary>
        public static Dialogs instance = null;

        public bool isNeedShowCompass=false;

        /// <summary>
        /// Holds every wrapper built in Start and is read only by isShowing.
        /// </summary>
        private List<Dialog> dialogs=new List<Dialog>();

        /// <summary>
        /// Dialogs opened through openDialog, kept in opening order; the last entry is the one
        /// closeCurrentDialog closes.
        /// </summary>
        private List<Dialog> openedDialogs=new List<Dialog>();

        /// <summary>
        /// Nothing in this class resets it, so showMultTwoDialog opens its dialog at most once for
        /// this component's lifetime.
        /// </summary>
        private bool isMultTwoDialogShowed = false;

        /// <summary>
        /// The wrappers must exist before any show method runs, because those methods pass the
        /// private fields, which stay null until this point.
        /// </summary>
        void Start ()
        {
        	instance = this;

        	dialogs.Add (_exitDialog = new Dialog (exitDialog));	
        	dialogs.Add (_stopGameDialog = new Dialog (stopGameDialog));
        	dialogs.Add (_winDialog = new Dialog (winDialog));
        	dialogs.Add (_loseDialog = new Dialog (loseDialog));
        	dialogs.Add (_alertDialog = new Dialog (alertDialog));
        	dialogs.Add (_bonusWhellDialog = new Dialog (bonusWhellDialog));
        	dialogs.Add (_levelsDialog = new Dialog (levelsDialog));
        	dialogs.Add (_buyMoneyDialog = new Dialog (buyMoneyDialog));
        	dialogs.Add (_changeMoneyToLifeDialog = new Dialog (changeMoneyToLifeDialog));
        	dialogs.Add (_waitLifeDialog = new Dialog (waitLifeDialog));
			dialogs.Add (_multTwoDialog = new Dialog (multTwoDialog));
			dialogs.Add (_hourBonusDialog = new Dialog (hourBonusDialog));
			dialogs.Add (_smartBonusDialog = new Dialog (smartBonusDialog));
			dialogs.Add (_levelStepDialog = new Dialog (levelStepDialog));
			dialogs.Add (_removeAdDialog = new Dialog (removeAdDialog));
			dialogs.Add (_languageDialog = new Dialog (languageDialog));

			if (LM.autoLanguage == null) {
				showLanguageDialog ();
			} else {
				Main.instance.setAutoLanguage ();
			}
        }

        /// <summary>
        /// Checks every wrapper, not only those in openedDialogs, and stops at the first one that
        /// reports itself shown.
        /// </summary>
        public bool isShowing()
        {
            foreach(Dialog dialog in dialogs)
            {
                if(dialog.isShow())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing when no dialog is open. Otherwise it closes the top of the stack and passes
        /// doCloseCallback on to Dialog.close.
        /// </summary>
        public void closeCurrentDialog(bool doCloseCallback=true)
        {
            if(openedDialogs.Count>0)
                closeDialog(openedDialogs[openedDialogs.Count-1], doCloseCallback);
        }

        void openDialog(Dialog dialog, Callback.Simple closeCallback=null)
        {
        	// The flag stays true if it was already set and other dialogs are still open, or it
        	// becomes true when the compass is visible right now. Example: with the compass
        	// visible, opening A sets the flag and hides the compass. Opening B while A is open
        	// keeps the flag true even though the compass is now hidden. Closing B and then A
        	// shows the compass again once the stack is empty.
        	isNeedShowCompass = (isNeedShowCompass && openedDialogs.Count>0) || Main.instance.compass.gameObject.activeSelf;
        	if(isNeedShowCompass)
        	{
				Main.instance.compass.gameObject.SetActive(false);
        	}

	        openedDialogs.Add(dialog);
	        dialog.show(closeCallback);

            LM.translateUI(dialog.dialog);
	        Main.instance.userVO.change();
        }

        void closeDialog(Dialog dialog, bool doCloseCallback=true)
        {
	        // Removing first means the count checked below already leaves this dialog out. Remove
	        // drops only the first match, and a dialog that is not in the list is still closed.
	        openedDialogs.Remove(dialog);
	        dialog.close(doCloseCallback);
 
        	// The flag is not cleared here; the next openDialog works it out again.
        	if(isNeedShowCompass && openedDialogs.Count==0)
        	{
				Main.instance.compass.gameObject.SetActive(true);
        	}
        }

        public void showExitDialog()
        {
            openDialog(_exitDialog);
        }

        public void showStopGameDialog()
        {
            openDialog(_stopGameDialog);
        }

        /// <summary>
        /// The message and caption are written after opening. Because the alert wrapper is shared,
        /// a second alert while one is open overwrites its texts and pushes the same wrapper onto
        /// the stack a second time.
        /// </summary>
        public void alert(string message, string buttonCaption="oк")
        {
            openDialog(_alertDialog);
            alertDialogCaption.text=message;
            alertDialogButtonCaption.text=buttonCaption;
        }

        /// <summary>
        /// The win texts are filled after openDialog returns; each percentage is followed by a
        /// suffix fetched by key through LM.get.
        /// </summary>
        public void showWinDialog(int money, int level, string trueAnswer, int percentTrueAnswer, int percentFalseAnswer, Callback.Simple closeCallback)
        {
            openDialog(_winDialog, closeCallback);

            winLevel.text=level.ToString();
            winMoney.text=money.ToString();
            winTrueAnswer.text=trueAnswer;
            winPercentFalseAnswer.text=percentFalseAnswer+LM.get ("Dialogs_winPercentFalseAnswer");
            winPercentTrueAnswer.text=percentTrueAnswer+LM.get ("Dialogs_winPercentTrueAnswer");
        }

        public void showLoseDialog(Callback.Simple closeCallback)
        {
            openDialog(_loseDialog, closeCallback);
        }

        public void showBonusWhellDialog()
        {
            openDialog(_bonusWhellDialog);
        }

        public void showLevelsDialog()
        {
            openDialog(_levelsDialog);
        }

        /// <summary>
        /// Pauses only a game that is running, but always passes Game.instance.resume as the close
        /// callback; resume restores the timer state saved by the last pause.
        /// </summary>
        public void showBuyMoneyDialog()
        {
            if(Game.instance.isPlaying)
            {
                Game.instance.pause();
            }
            openDialog(_buyMoneyDialog, Game.instance.resume);
        }

        /// <summary>
        /// Uses the same pause-and-resume pairing as showBuyMoneyDialog.
        /// </summary>
        public void showChangeMoneyToLifeDialog()
        {
            if(Game.instance.isPlaying)
            {
                Game.instance.pause();
            }
            openDialog(_changeMoneyToLifeDialog, Game.instance.resume);
        }

        public void showWaitLifeDialog()
        {
            openDialog(_waitLifeDialog);
        }

		public void showMultTwoDialog()
        {
			if(!isMultTwoDialogShowed)
			{
				isMultTwoDialogShowed=true;
            	openDialog(_multTwoDialog);
			}
        }

        public void showHourBonusDialog()
        {
            openDialog(_hourBonusDialog);
        }

        /// <summary>
        /// Does nothing once userVO.hasSmartBonus is true.
        /// </summary>
        public void showSmartBonusDialog()
        {
			if(!Main.instance.userVO.hasSmartBonus)
        	{
            	openDialog(_smartBonusDialog);
			}
        }

        public void showLevelStepDialog()
        {
            openDialog(_levelStepDialog);
        }

        public void showRemoveAdDialog()
        {
            openDialog(_removeAdDialog);
        }

        public void showLanguageDialog()
        {
            openDialog(_languageDialog);
        }

}
