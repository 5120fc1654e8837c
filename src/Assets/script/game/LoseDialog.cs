/*
 * Registers onTimer for Timer's per-second tick at Start; the handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoseDialog : MonoBehaviour
{
    public GameObject videoUI;
    public GameObject noVideoUI;

    void Start()
    {
		Timer.onSecondTickCallback += onTimer;
    }

    void onTimer()
    {
    }
}
