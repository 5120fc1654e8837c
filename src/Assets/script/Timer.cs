/*
 * Calls the static onSecondTickCallback every second, first one second after Start; subscribers
 * attach with +=.
 */
using UnityEngine;

public class Timer:MonoBehaviour
{
    public static Callback.Simple onSecondTickCallback;
    public static Timer instance;

    void Start()
    {
        instance = this;
        InvokeRepeating("secondTick", 1f, 1f);
    }

    void secondTick()
    {
        if (onSecondTickCallback != null)
        {
            onSecondTickCallback();
        }
    }
}
