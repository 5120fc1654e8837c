/*
 * Static helpers that report network reachability and ask the platform to open the app's store
 * page.
 */
using UnityEngine;

public class SamiyActivity
{
	private const string MARKET_URL = "market://details?id=com.samiyumniy.quiz";

	public static bool isNetworkConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void openMarketApplication()
	{
		Application.OpenURL(MARKET_URL);
	}
}
