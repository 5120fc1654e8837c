/*
 * Shows the countdown to the hourly bonus and lets the user collect it. onTimer runs every second
 * and, while ui is active, updates the time and enables the button from isHourBonusAvailable.
 */
using UnityEngine;
using UnityEngine.UI;

public class HourBonusDialog : MonoBehaviour {

	public GameObject ui;
    public Text timeText;
    public Text bonusMoneyText;
    public Text connectionText;

    public Button btnGetBonus;

	void Start ()
    {
        Timer.onSecondTickCallback+=onTimer;

        bonusMoneyText.text=Main.instance.userVO.hourBonusMoney+"";

		if(Main.instance.userVO.isHourBonusAvailable())
		{		
			Main.instance.userVO.hourBonusTime=System.DateTime.Now.AddHours(-8).AddSeconds(15);
		}
        onTimer();
	}

    private void onTimer()
    {
        if(ui.activeSelf)
        {      
            timeText.text=Main.instance.userVO.getHourBonusTime();
            btnGetBonus.interactable=Main.instance.userVO.isHourBonusAvailable();
        }
    }

   public void getBonus()
    {
		if(SamiyActivity.isNetworkConnected())

        {
            Main.instance.userVO.getHourBonusMoney();
            Dialogs.instance.closeCurrentDialog();
        }
        else
        {
            // Without a connection nothing is collected and the dialog stays open; only
            // connectionText's colour changes.
            connectionText.color=Utils.createColor(255, 0, 0, 1);
        }
    }
}
