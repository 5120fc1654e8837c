/*
 * Runs the game on typed commands and reads its console text, where the Player stub echoes each
 * command as "> command" and the AdClient stub prints "Ad shown: unit", so an ad belongs to the
 * command just above it.
 */
using static PlayerRun;

public class AdsTests
{
	private const string afterQuestion = "AdMobBanner.showAfterQuestionIfNeed";
	private static readonly string[] places = { "AdMobBanner.showNewLevel", "AdMobBanner.showEveryDayBonus", "AdMobBanner.showCloseGame" };

	[Fact]
	public void adsAreShownAtTheirPlaces()
	{
		var output = play(data(), places);
		Assert.Contains("> AdMobBanner.showNewLevel\nAd shown: YOUR_NEW_LEVEL_AD_UNIT_ID\n", output);
		Assert.Contains("> AdMobBanner.showEveryDayBonus\nAd shown: YOUR_EVERY_DAY_BONUS_AD_UNIT_ID\n", output);
		Assert.Contains("> AdMobBanner.showCloseGame\nAd shown: YOUR_CLOSE_GAME_AD_UNIT_ID\n", output);
	}

	[Fact]
	public void adAfterEveryThirdQuestionTwiceThenRemoveAdDialog()
	{
		var output = play(data(), Enumerable.Repeat(afterQuestion, 9).Append("screen").ToArray());
		// Each echoed question call becomes q and each shown ad becomes its unit plus a semicolon,
		// so ads must follow the third and sixth calls only, and the last dump must show the
		// remove-ad dialog.
		var calls = string.Concat(output.Split('\n').Select(l => l == "> " + afterQuestion ? "q" : l.StartsWith("Ad shown: ") ? l[10..] + ";" : ""));
		Assert.Equal("qqqYOUR_AFTER_QUESTION_AD_UNIT_ID;qqqYOUR_AFTER_QUESTION_AD_UNIT_ID;qqq", calls);
		Assert.Contains("/Canvas/Dialogs/removeAdDialog\n", screen(output));
	}

	[Fact]
	public void noAdsOnceRemoveAdIsSaved()
	{
		var output = play(data("UserVO.STORAGE_HAS_REMOVE_AD=1"), places.Concat(Enumerable.Repeat(afterQuestion, 6)).Append("screen").ToArray());
		Assert.DoesNotContain("Ad shown", output);
		Assert.DoesNotContain("removeAdDialog", screen(output));
	}
}
