/*
 * Runs one quiz round: a question with four answer buttons, a 25-second countdown driven by a
 * shared per-second tick, and three paid help options. A player answer or a timeout starts a
 * coroutine that plays button animations between 3-second waits, then updates the streak, level,
 * money or lives and opens the win or lose dialog. The answer coroutines check isPlaying after
 * each wait, so stop() cuts them short. disableButtonsBySeconds turns buttons off and on in
 * blocks, and setEnabledTopHelpButtons then reapplies the help buttons' money and one-use rules.
 * init must run before start, because it sets the instance, the tick handler and the user
 * reference.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public partial class Game : MonoBehaviour {
	
	public static Game instance=null;

	public bool isPlaying = false;

	public Text questionUI;
	public Image questionBG;
	public List<Text> answersUI;

	public List<Button> answersButton;

	private QuestionVO currentQuestion;

	private int prevMinFontSize;

	public AudioClip startSound;
	public AudioClip selectAnswerSound;
	public AudioClip clickSound;
	public AudioClip falseAnswerSound;
	public AudioClip trueAnswerSound;
	public AudioClip winnerSound;
	public AudioClip autoSelectAnswerSound;
	public AudioClip bonusSound;
	
	public GameObject gamePanel;

	public GameObject currentTrueAnswerUI;
	public GameObject[] stepsTrueAnswerUI;

	/// <summary>
	/// Values written to the animator's integer parameter named by STATE: none, selected and
	/// correct.
	/// </summary>
	private static int STATE_NONE=0;
	private static string STATE="state";
	private static int STATE_SELECT=1;
	private static int STATE_TRUE=2;

	/// <summary>
	/// Streak of correct answers, capped at 8 and reset by a wrong answer, a timeout or start; it
	/// is passed to incMoneyByTrueAnswer.
	/// </summary>
	private int currentTrueAnswer;

	private int timer;
	public Text timerText;
	private bool timerEnabled;
	/// <summary>
	/// Holds timerEnabled as it was when pause ran, so resume can restore it.
	/// </summary>
	private bool timerEnabledOnPause;

    private ViewersHelp viewersHelpPanel;
    public Button btnShow3MaybeTrueAnswer;
    public Button btnRemoveTwoWrongAnswers;
    public Button btnShowViewersHelp;
    /// <summary>
    /// Each flag is cleared when its help option is bought, and setEnabledTopHelpButtons combines
    /// it with the money check.
    /// </summary>
    private bool visibleBtnShow3MaybeTrueAnswer = true;
    private bool visibleBtnRemoveTwoWrongAnswers = true;
    private bool visibleBtnShowViewersHelp = true;

    private UserVO userVO;

    //номер текущего шага
    private int questionStep=0;
    //сколько вопросов уже прошло с последнего показа рекламы
    //не более 2-х показов
    private static int afterQuestionCountShowed=0;
    private static int questionCount=0;

	public void init()
	{

		instance=this;

    	// onTimer runs on every tick but counts down only while timerEnabled is true.
    	Timer.onSecondTickCallback+=onTimer;

        viewersHelpPanel = GetComponent<ViewersHelp>();

        userVO = Main.instance.userVO;
	}

        /// <summary>
        /// Adjusts the answer texts only while every one of them still has a max size of 40 and
        /// none of them uses the last recorded minimum. It then caps all of them at the smallest
        /// best-fit size. Example: best-fit sizes 40, 32, 36 and 28 set every max size to 28, and
        /// from the next frame on the first check returns at once.
        /// </summary>
        public void Update(){
            for (int i = 0; i < answersUI.Count; ++i) {
                if ((answersUI [i].resizeTextMaxSize != 40) || (answersUI [i].cachedTextGenerator.fontSizeUsedForBestFit == prevMinFontSize)) {
                    return;
                }
            }
            prevMinFontSize = 40;
            for (int i = 0; i < answersUI.Count; ++i) {
                if (prevMinFontSize > answersUI [i].cachedTextGenerator.fontSizeUsedForBestFit) {
                    prevMinFontSize = answersUI [i].cachedTextGenerator.fontSizeUsedForBestFit;
                }
            }
            print ("prevMinFontSize-"+prevMinFontSize);

            for (int i = 0; i < answersUI.Count; ++i) {
                answersUI[i].resizeTextMaxSize=prevMinFontSize;
                print ("font-"+answersUI[i].cachedTextGenerator.fontSizeUsedForBestFit);
            }

        }

	/// <summary>
	/// Assumes at least four answer buttons; the child texts include inactive ones.
	/// </summary>
	private void fadeOffButtonsInSeconds(int sec)
	{
		questionBG.DOFade(0, sec);
		questionUI.DOFade(0, sec);
        for (int i = 0; i < 4; i++)
        {
			answersButton[i].GetComponent<Image>().DOFade (0, sec);
			Text[] txts = answersButton[i].GetComponentsInChildren<Text>(true);
			foreach (Text txt in txts) {
				txt.DOFade (0, sec);
			}
		}
	}

    private void disableButtonsBySeconds(int sec, bool afterStartTimer)
    {

        StartCoroutine(_disableButtonsBySeconds(sec, afterStartTimer));
    }

    /// <summary>
    /// Buttons are gathered including inactive ones, so all of them are turned back on after the
    /// wait. setEnabledTopHelpButtons must run after that blanket re-enable, or the help buttons
    /// would stay clickable without enough money or after they were used.
    /// </summary>
    private IEnumerator _disableButtonsBySeconds(int sec, bool afterStartTimer)
    {
        Button[] buttons = gamePanel.GetComponentsInChildren<Button>(true);
	
        foreach (Button btn in buttons)
        {
            btn.interactable = false;
        }

        yield return new WaitForSeconds(sec);

        foreach (Button btn in buttons)
        {
            btn.interactable = true;
        }

		setEnabledTopHelpButtons ();


		if (afterStartTimer)
			startTimer ();
    }

	private void setEnabledTopHelpButtons()
	{
        // Costs are 10, 20 and 30. Example: with 25 money the first two buttons follow their flags
        // and the third is off.
        btnShow3MaybeTrueAnswer.interactable = visibleBtnShow3MaybeTrueAnswer && (userVO.money>=10);
        btnRemoveTwoWrongAnswers.interactable = visibleBtnRemoveTwoWrongAnswers && (userVO.money >= 20);
        btnShowViewersHelp.interactable = visibleBtnShowViewersHelp && (userVO.money >= 30);
	}

    public void hide()
    {
    }

	public void stop()
	{
		// A running timer means the question is still unanswered, so leaving now costs a life.
		if(timerEnabled)
		{
			userVO.life--;
			userVO.change();

			audioPlay(falseAnswerSound);
		}
		// Clearing isPlaying makes the answer coroutines quit at their next check.
		isPlaying=false;
		timerEnabled=false;
	}

	public void start()
	{
		isPlaying=true;

		currentTrueAnswer=0; 

		audioPlay(startSound);

		showNextQuestion();
	}

	public void pause()
	{
		timerEnabledOnPause=timerEnabled;
		stopTimer();
	}

	public void resume()
	{
		timerEnabled=timerEnabledOnPause;
	}

	private void audioPlay(AudioClip audioClip)
	{
		if(Storage.soundOn)
		{
			audio.PlayOneShot(audioClip, 3);
		}
	}

	QuestionVO getCurrentQuestion()
	{
		return currentQuestion;
	}

	public void nextQuestion()
	{
		// Running out of lives or failing checkLevelStep returns to the start screen with a dialog
		// instead of loading a question.
		if(userVO.life<1)
		{
			stopTimer();
			Main.instance.showStartScreen();
			Dialogs.instance.showWaitLifeDialog();
			return;
		}

		if(!userVO.checkLevelStep())
		{
			stopTimer();
			Main.instance.showStartScreen();
			Dialogs.instance.showLevelStepDialog();
			return;
		}

		StartCoroutine(_nextQuestion());
	}

	IEnumerator _nextQuestion()
	{
		// Both last one second, matching the wait, so the next question appears after the old one
		// has faded. The timer is not started here.
		disableButtonsBySeconds(1, false);
		fadeOffButtonsInSeconds(1);

		yield return new WaitForSeconds(1);
		showNextQuestion();
	}

        //конец очередного этапа
	public void endStep()
	{
		// The smart bonus dialog is requested only when the counter reaches exactly 3, not on
		// later steps.
		questionStep++;
		if(questionStep==3)
		{
			Dialogs.instance.showSmartBonusDialog();
		}
	}

	public void setUserAnswer(int answerNum)
	{
		// _setUserAnswer stops the timer before its first yield, so a second tap is ignored right
		// away.
		if(!timerEnabled)
			return;
		

		StartCoroutine( _setUserAnswer(answerNum));

		audioPlay(selectAnswerSound);

		audioPlay(clickSound);

		// Nine seconds covers the three 3-second waits of a correct answer.
		disableButtonsBySeconds(3*3, false);
	}

	IEnumerator _setUserAnswer(int answerNum)
	{
		stopTimer();

		// answerNum is 1-based, hence the -1.
		answersButton [answerNum-1].animator.SetInteger (STATE, STATE_SELECT);

		yield return new WaitForSeconds(3);

		if(!isPlaying)
			yield break;
			
		if(getCurrentQuestion().numTrueAnswer == answerNum)
		{			
			if(currentTrueAnswer<8)
        		currentTrueAnswer++;

			userVO.level++;

			int incMoney=userVO.incMoneyByTrueAnswer(currentTrueAnswer);

			userVO.change();


			audioPlay(trueAnswerSound);

			answersButton [answerNum-1].animator.SetInteger (STATE, STATE_TRUE);

			yield return new WaitForSeconds(3);

			if(!isPlaying)
				yield break;

			Dialogs.instance.showWinDialog(incMoney, userVO.level, getCurrentQuestion().answers[answerNum-1], getCurrentQuestion().getPercentTrueAnswer(), getCurrentQuestion().getPercentFalseAnswer(), Main.instance.showStartScreen);

			Main.instance.runSalut();

			audioPlay(winnerSound);
		}
		else
		{
			currentTrueAnswer=0;

			userVO.decLife();

			audioPlay(falseAnswerSound);

			answersButton [getCurrentQuestion().numTrueAnswer - 1].animator.SetInteger (STATE, STATE_TRUE);
			
			yield return new WaitForSeconds(3);

			if(!isPlaying)
				yield break;

			answersButton [getCurrentQuestion().numTrueAnswer - 1].animator.SetInteger (STATE, STATE_NONE);

			Dialogs.instance.showLoseDialog(Main.instance.showStartScreen);
			// Opened after the lose dialog, so it sits above it in the stack.
			if(userVO.life==2)
				Dialogs.instance.showMultTwoDialog();

		}
		Main.instance.save ();

                //если сколько уже вопросов отвечали сколько там еще не показывали рекламу
                ++questionCount;
		// Wrapping from 8 back to 4 keeps the counter cycling through 5, 6, 7 and 4 after the
		// first pass. Multiples of 3 therefore fall at 3 and at 6, then at 6 once every four
		// answers. afterQuestionCountShowed reaches 2 on the second hit, so while these statics
		// live the remove-ad dialog is requested at most once, and only for users without
		// hasRemoveAd. The early yield breaks skip this counting and the save.
		if(questionCount==8)
		{
			questionCount = 4;
		}
		if(afterQuestionCountShowed<2 && questionCount % 3==0 ){
			afterQuestionCountShowed++;
			if(afterQuestionCountShowed==2 && !Main.instance.userVO.hasRemoveAd)
			{
				Dialogs.instance.showRemoveAdDialog();
			}
		}

		answersButton [answerNum - 1].animator.SetInteger (STATE, STATE_NONE);
	}

	/// <summary>
	/// Timeout path: it gives the same penalty as a wrong answer, but without saving, ad counting
	/// or the showMultTwoDialog check.
	/// </summary>
	IEnumerator _setAutoAnswer()
	{
		disableButtonsBySeconds(3, false);

		currentTrueAnswer=0;

		userVO.decLife();

		audioPlay(falseAnswerSound);

		answersButton [getCurrentQuestion().numTrueAnswer - 1].animator.SetInteger (STATE, STATE_TRUE);
			
		yield return new WaitForSeconds(3);

		if(!isPlaying)
			yield break;

		answersButton [getCurrentQuestion().numTrueAnswer - 1].animator.SetInteger (STATE, STATE_NONE);

		Dialogs.instance.showLoseDialog(Main.instance.showStartScreen);
	}

	public void showBanner()
	{
	}

	private void hideBanner()
	{
	}

	private void resetTimer()
	{	
		timerEnabled=false;
		// The displayed number tweens from the current timer value up to 25 over 3 seconds while
		// the text changes colour; the field itself jumps to 25 at once.
		DOTween.To(timerOnUpdateCallBack, timer, 25, 3);
		timerText.DOColor(Utils.createColor(255, 0, 0, 1), 1);

		timer=25;
	}

	private void startTimer()
	{
		timer=25;

		timerEnabled=true;

		timerText.DOColor(Utils.createColor(255, 255, 255, 1), 0);
	}

	private void stopTimer()
	{
		timerEnabled=false;
	}	

	private void onTimer()
	{
		if(timerEnabled)
		{
			// Starting from 25, it takes 25 ticks to reach 0, which stops the timer and runs the
			// timeout path.
			timer--;
			setTimerText(timer);
			if(timer==0)
			{
				stopTimer();
				StartCoroutine(_setAutoAnswer());
			}
		}
	}

	private void setTimerText(int sec)
	{
		// Pads single digits: 7 gives 00:07, and 25 gives 00:25.
		timerText.text = "00:"+(sec<10? "0":string.Empty)+sec;
	}	

	private void timerOnUpdateCallBack(float value)
	{
		setTimerText(Mathf.RoundToInt(value));
	}

    public void show3MaybeTrueAnswer()
    {
    	// There is no money check here; setEnabledTopHelpButtons decides whether the button can be
    	// pressed. This option and removeTwoWrongAnswers switch each other off.
    	userVO.money-=10;
        userVO.change();

        visibleBtnShow3MaybeTrueAnswer=false;
        visibleBtnRemoveTwoWrongAnswers=false;

        setEnabledTopHelpButtons();

        StartCoroutine(_show3MaybeTrueAnswer());
    }

    private IEnumerator _show3MaybeTrueAnswer()
    {
        int numTrueAnswer = getCurrentQuestion().numTrueAnswer;

        // Puts the true answer first, then the lowest two other numbers. Example: true answer 3
        // gives {3, 1, 2}; true answer 1 gives {1, 2, 3}.
        int[] numbers = { numTrueAnswer, 0, 0 };
        int curIndex = 1;
        for (int i = 1; i < 5; i++)
        {
            if (i != numTrueAnswer)
            {
                numbers[curIndex] = i;
                curIndex++;
                if (curIndex > 2) break;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            answersButton[numbers[i] - 1].animator.SetInteger(STATE, STATE_TRUE);
        }
        yield return new WaitForSeconds(1);

        for (int i = 0; i < 3; i++)
        {
            answersButton[numbers[i] - 1].animator.SetInteger(STATE, STATE_NONE);
        }
    }

	public void fadeOutAnswerButton(Button btn)
	{
		btn.GetComponent<Image> ().DOFade (0, 0);
		Text[] txts = btn.GetComponentsInChildren<Text>(true);
		foreach (Text txt in txts) 
		{
			txt.DOFade (0, 0);
		}
	}

    public void removeTwoWrongAnswers()
    {
    	userVO.money-=20;
        userVO.change();

        visibleBtnRemoveTwoWrongAnswers=false;
        visibleBtnShow3MaybeTrueAnswer=false;

        setEnabledTopHelpButtons();

        int count=0;
        // Fades and disables the first two wrong answers in button order. Example: with true
        // answer 2, buttons 1 and 3 go, and the loop breaks after the second one.
        for (int i = 0; i < 4; i++)
        {
            if (getCurrentQuestion().numTrueAnswer != (i + 1))
            {
                fadeOutAnswerButton(answersButton[i]);
				answersButton[i].interactable=false;
				count++;
				if(count>1)
					break;
            }
        }
    }

    public void showViewersHelp()
    {
    	userVO.money-=30;
        userVO.change();

        visibleBtnShowViewersHelp=false;

        setEnabledTopHelpButtons();

        // Freezes the countdown without stopping play; onCloseViewersHelp switches it back on when
        // the panel closes.
        timerEnabled=false;
		viewersHelpPanel.show(getCurrentQuestion().numTrueAnswer, onCloseViewersHelp);
    }

    private void onCloseViewersHelp()
    {
    	timerEnabled=true;
    }
}
