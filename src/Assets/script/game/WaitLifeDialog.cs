/*
 * Shows the time until the next life from userVO, refreshed on each Timer tick while ui is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitLifeDialog : MonoBehaviour
{
    public GameObject ui;
    public Text timeText;

    void Start()
    {
        Timer.onSecondTickCallback += onTimer;
    }

    void onTimer()
    {
        if (ui.activeSelf)
        {
            timeText.text = Main.instance.userVO.getAddLifeTime();
        }
    }
}
