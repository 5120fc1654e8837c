/*
 * Shows the time and the money needed to open the next level step, refreshed on each Timer tick
 * while ui is active. It opens the step only when the device is online.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class LevelStepDialog : MonoBehaviour
{
    public GameObject ui;
    public Text timeText;
    public Text moneyText;
    public Text connectionText;

    void Start()
    {
        Timer.onSecondTickCallback += onTimer;
        // Fills in the texts at once instead of waiting a second for the first tick.
        onTimer();
    }

    void onTimer()
    {
        if (ui.activeSelf)
        {
            timeText.text = Main.instance.userVO.getOpenLevelStepTime();
            moneyText.text = LM.get("LevelStepDialog_moneyText") + UserVO.getRating(Main.instance.userVO.level).openLevelMoney;
        }
    }

    public void openStepLevel()
    {
        if (SamiyActivity.isNetworkConnected())
        {
            // The dialog is closed before the step is opened.
            Dialogs.instance.closeCurrentDialog(true);
            Main.instance.userVO.openLevelStep();
            StartCoroutine(showNewLevelWithWait());
        }
        else
        {
            // When offline, the only effect is that the connection text turns red.
            connectionText.color = Utils.createColor(255, 0, 0, 1f);
        }
    }

    IEnumerator showNewLevelWithWait()
    {
        yield return new WaitForSeconds(15);
    }
}
