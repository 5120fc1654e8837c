/*
 * Replaces the answer panel with a four-second audience poll and then hands control back through a
 * callback. show fills four percentage bars and starts the countdown, which advances on the shared
 * per-second tick subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class ViewersHelp : MonoBehaviour {
	
    public GameObject answersPanel;
    public GameObject viewersHelpPanel;

    private Callback.Simple closeCallback;

    private int timer;
    public Text timerText;
    private bool timerEnabled;

    public Text[] answerTexts;
    public Slider[] answerSliders;


	void Start ()
	{
    	Timer.onSecondTickCallback+=onTimer;
	}

	void OnDestroy ()
	{
		Timer.onSecondTickCallback-=onTimer;
	}

    public void show(int numTrueAnswer, Callback.Simple closeCallback)
    {
        answersPanel.gameObject.SetActive(false);
        viewersHelpPanel.gameObject.SetActive(true);

        this.closeCallback=closeCallback;

        timer = 4;
        setTimerText(timer);

        timerEnabled = true;

        setAnswers(numTrueAnswer);
    }

    private void setAnswers(int aNumTrueAnswer)
    {
        int numTrueAnswer = aNumTrueAnswer;
        // Range(0, 10) yields 0 to 9, so only 9 passes. That gives a 1-in-10 chance that the
        // favoured answer moves to a neighbour, which is 2 when the true answer is 1.
        if (UnityEngine.Random.Range(0, 10) > 8)
        {
            numTrueAnswer = aNumTrueAnswer > 1 ? aNumTrueAnswer - 1 : aNumTrueAnswer + 1;
        }
        int[] values = new int[4];
        int remains = 100;

        // The favoured answer gets 34 to 59, each other answer gets less than 33 of what remains,
        // and the leftover goes back to the favoured one so the total is 100. Example: 45 leaves
        // 55; the others take 20, 30 and 3; the favoured answer ends at 47.
        values[numTrueAnswer - 1] = UnityEngine.Random.Range(34, 60);
        remains -= values[numTrueAnswer - 1];
        for (int i = 0; i < 4; i++)
        {
            if (i != numTrueAnswer - 1)
            {
                values[i] = UnityEngine.Random.Range(0, Mathf.Min(remains, 33));
                remains -= values[i];
            }
        }

        values[numTrueAnswer - 1] += remains;

        for (int i = 0; i < 4; i++)
        {
            answerTexts[i].text = values[i] + "%";
            answerSliders[i].value = 0;
            answerSliders[i].DOValue(values[i], 2);
        }
    }

    private void onTimer()
    {
        if (timerEnabled)
        {
            timer--;
            setTimerText(timer);
            if (timer == 0)
            {
                // Restores the panels before calling back, so the caller finds the answers visible
                // again.
                timerEnabled = false;
                answersPanel.gameObject.SetActive(true);
                viewersHelpPanel.gameObject.SetActive(false);
                closeCallback();
            }
        }
    }

    private void setTimerText(int sec)
    {
        timerText.text=string.Format(LM.get("ViewersHelp_timerText"), sec);
    }

}
