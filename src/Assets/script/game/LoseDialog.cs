using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using DG.Tweening;
using Prime31;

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
