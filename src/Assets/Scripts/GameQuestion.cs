/*
 * Part of Game: shows DBase's next question and its four answers, re-enables the three hints and
 * restarts the timer, or, once DBase has no question left, stops the timer and alerts the player.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class Game : MonoBehaviour {

	public void show()
	{
	}

	private void showNextQuestion()
	{
		if(!DBase.instance.hasNextQuestion())
		{
			stopTimer();
			// на стартовый экран, когда Main.startGame закончит показ игры
			Invoker.instance.Add(Main.instance.showStartScreen);
			Dialogs.instance.alert(LM.get(LM.Game_hasNotQuestions));
			return;
		}

		currentQuestion=DBase.instance.createNextQuestion();

		questionUI.text=currentQuestion.question;
		// A zero-length fade to alpha 1 makes the question, the answer buttons and every answer
		// text, hidden ones included, fully opaque again.
		questionBG.DOFade(1, 0);
		questionUI.DOFade(1, 0);
		for (int i = 0; i < 4; i++)
		{
			answersUI[i].text=currentQuestion.answers[i];
			answersButton[i].GetComponent<Image>().DOFade(1, 0);
			Text[] txts = answersButton[i].GetComponentsInChildren<Text>(true);
			foreach (Text txt in txts) {
				txt.DOFade(1, 0);
			}
		}

		// подсказки снова доступны для нового вопроса
		visibleBtnShow3MaybeTrueAnswer=true;
		visibleBtnRemoveTwoWrongAnswers=true;
		visibleBtnShowViewersHelp=true;

		resetTimer();
		disableButtonsBySeconds(3, true);
	}
}
