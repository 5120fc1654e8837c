/*
 * Wraps AdMob banners and interstitials behind one type, and keeps four interstitial slots as
 * static instances. init creates those slots, and each slot requests its first ad when it is
 * created. The static show helpers use those fields, so init must run before any of them. show
 * does nothing when the user has bought ad removal. After an interstitial is shown, its slot loads
 * the next ad. Question pacing uses static counters shared by all calls.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobBanner
{
    public static int SMALL = 0;
    public static int FULLSCREEN = 1;

    InterstitialAd interstitial;
    BannerView bannerView;
    /// <summary>
    /// Selects which of interstitial or bannerView this instance uses; each create method sets only
    /// the matching one.
    /// </summary>
    int type = SMALL;

    public static AdMobBanner bottom;
    public static AdMobBanner everyDayBonus;
    public static AdMobBanner closeGame;
    public static AdMobBanner newLevel;
    public static AdMobBanner afterQuestion;

    static int afterQuestionCountShowed;
    static int questionCount;

    public static AdMobBanner createInterstitialAd(InterstitialAd interstitial)
    {
        AdMobBanner adMobBanner = new AdMobBanner();
        adMobBanner.type = FULLSCREEN;
        adMobBanner.interstitial = interstitial;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        return adMobBanner;
    }

    public static AdMobBanner createBannerView(BannerView bannerView)
    {
        AdMobBanner adMobBanner = new AdMobBanner();
        adMobBanner.type = SMALL;
        adMobBanner.bannerView = bannerView;

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        return adMobBanner;
    }

    /// <summary>
    /// Returns true only when an ad was actually shown, and false when ads are removed or the
    /// interstitial is still loading.
    /// </summary>
    public bool show()
    {
        if (Main.instance.userVO.hasRemoveAd)
        {
            return false;
        }
        if (type == SMALL)
        {
            bannerView.Show();
            return true;
        }
        else if (interstitial.IsLoaded())
        {
            interstitial.Show();
            interstitial.LoadAd(new AdRequest.Builder().Build());
            return true;
        }
        return false;
    }

    public void hide()
    {
        // Only banners are hidden here; interstitials are dismissed by the player.
        if (type == SMALL)
        {
            bannerView.Hide();
        }
    }

    public static void init()
    {
        everyDayBonus = createInterstitialAd(new InterstitialAd("YOUR_EVERY_DAY_BONUS_AD_UNIT_ID"));

        closeGame = createInterstitialAd(new InterstitialAd("YOUR_CLOSE_GAME_AD_UNIT_ID"));

        newLevel = createInterstitialAd(new InterstitialAd("YOUR_NEW_LEVEL_AD_UNIT_ID"));

        afterQuestion = createInterstitialAd(new InterstitialAd("YOUR_AFTER_QUESTION_AD_UNIT_ID"));
    }

    public static void showBottom()
    {
    }

    public static void hideBottom()
    {
    }

    public static void showCloseGame()
    {
        closeGame.show();
    }

    /// <summary>
    /// Every call counts one question, and every third question tries the ad until two attempts are
    /// made. The attempt is counted even when show returns false. Example: question 3 shows the ad,
    /// question 6 shows it and opens the remove-ad dialog, and question 9 onward does nothing.
    /// </summary>
    public static void showAfterQuestionIfNeed()
    {
        questionCount++;
        if (afterQuestionCountShowed < 2 && questionCount % 3 == 0)
        {
            afterQuestionCountShowed++;
            afterQuestion.show();
            if (afterQuestionCountShowed == 2 && !Main.instance.userVO.hasRemoveAd)
            {
                Dialogs.instance.showRemoveAdDialog();
            }
        }
    }

    public static void showEveryDayBonus()
    {
        everyDayBonus.show();
    }

    public static void showNewLevel()
    {
        newLevel.show();
    }
}
