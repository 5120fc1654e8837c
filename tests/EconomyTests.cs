/*
 * Checks the game's money, lives, level steps, bonus wheel and hour bonus. Most tests start the
 * whole game on prefs given as Key=value and type commands at it: wait lets frames run and screen
 * dumps what is visible. They then compare the dumps and the prefs saved at the end.
 * EconomyRuleTests shares one in-process game through an xUnit collection fixture, calls UserVO
 * and Timer methods directly and restores the shared user after each test.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using static PlayerRun;

public class EconomyTests
{
	[Fact]
	public void bonusWheelSpinsOnceForFifteenLivesThenOffersToBuy()
	{
		var dir = data("SETTINGS.SETTINGS_LANGUAGE=ru", "UserVO.STORAGE_BONUS_WHELL_COUNT=1");
		// With one spin left, the first dump, taken 0.2 s after run, must already show zero spins
		// and btnBuy in place of btnRun; the 8 s wait lets the spin finish before the last dump.
		var output = play(dir, "Dialogs.closeCurrentDialog", "Dialogs.showBonusWhellDialog", "BonusWhellPanel.run", "wait 0.2", "screen", "wait 8", "screen");
		var spinning = screen(output, 0);
		Assert.Contains("/Canvas/Dialogs/bonusWhellDialog/whellCountText: Вращений: 0\n", spinning);
		Assert.Contains("/Canvas/Dialogs/bonusWhellDialog/btnBuy\n", spinning);
		Assert.DoesNotContain("btnRun", spinning);
		Assert.Contains("/Canvas/TopPanel/lifeText: 100\n", screen(output));
		Assert.Equal("0", saved(dir)["UserVO.STORAGE_IS_FIRST_BONUS_WHELL_RUN"]);
	}

	[Fact]
	public void moneyBuysLivesUntilItIsShort()
	{
		// One purchase for each offer index 0 to 5; the 8450 coins are expected to cover exactly
		// these, so the next purchase finds 0 coins and must swap the exchange dialog for the
		// buy-money one, lives unchanged.
		var everyOffer = Enumerable.Range(0, 6).Select(i => "ChangeMoneyToLifeDialog.changeMoneyToLife " + i);
		var output = play(data("SETTINGS.SETTINGS_LANGUAGE=ru", "UserVO.STORAGE_MONEY=8450"), new[] { "Dialogs.closeCurrentDialog", "Dialogs.showChangeMoneyToLifeDialog" }
			.Concat(everyOffer).Concat(new[] { "wait 2.5", "screen", "ChangeMoneyToLifeDialog.changeMoneyToLife 0", "wait 0.2", "screen" }).ToArray());
		var bought = screen(output, 0);
		Assert.Contains("/Canvas/TopPanel/moneyText: 0\n", bought);
		Assert.Contains("/Canvas/TopPanel/lifeText: 930\n", bought);
		Assert.Contains("/Canvas/Dialogs/changeMoneyToLifeDialog/moneyText: У вас 930 жизней\n", bought);
		var shortOfMoney = screen(output);
		Assert.Contains("/Canvas/Dialogs/buyMoneyDialog/moneyText: У вас 0 монет\n", shortOfMoney);
		Assert.DoesNotContain("changeMoneyToLifeDialog", shortOfMoney);
		Assert.Contains("/Canvas/TopPanel/lifeText: 930\n", shortOfMoney);
	}

	[Fact]
	public void panelAndDialogsShowMoneyLivesAndLevel()
	{
		// Level 120 is expected to show the rank Аспирант; the local named screen hides
		// PlayerRun.screen, hence the class name on those calls.
		var screen = PlayerRun.screen(play(data("SETTINGS.SETTINGS_LANGUAGE=ru", "UserVO.STORAGE_MONEY=1234", "UserVO.STORAGE_LIFE=56", "UserVO.STORAGE_LEVEL=120"),
			"Dialogs.closeCurrentDialog", "Dialogs.showLevelsDialog", "Dialogs.showBuyMoneyDialog", "Dialogs.showChangeMoneyToLifeDialog", "wait 2.5", "screen"));
		Assert.Contains("/Canvas/TopPanel/ratingText: Аспирант\n", screen);
		Assert.Contains("/Canvas/TopPanel/levelText: 120\n", screen);
		Assert.Contains("/Canvas/TopPanel/moneyText: 1234\n", screen);
		Assert.Contains("/Canvas/TopPanel/lifeText: 56\n", screen);
		Assert.Contains("/Canvas/Dialogs/levelsDialog/levelText: Ваш уровень: Аспирант\n", screen);
		Assert.Contains("/Canvas/Dialogs/buyMoneyDialog/moneyText: У вас 1234 монет\n", screen);
		Assert.Contains("/Canvas/Dialogs/changeMoneyToLifeDialog/moneyText: У вас 56 жизней\n", screen);
		// Two dialogs are opened and closed one at a time: the compass must stay hidden while one
		// is still open and return after the last close.
		var output = play(data("SETTINGS.SETTINGS_LANGUAGE=en"), "wait 1", "Dialogs.closeCurrentDialog", "Dialogs.showLevelsDialog", "Dialogs.showBuyMoneyDialog",
			"Dialogs.closeCurrentDialog", "screen", "Dialogs.closeCurrentDialog", "screen");
		Assert.DoesNotContain("/compass\n", PlayerRun.screen(output, 0));
		Assert.Contains("/compass\n", PlayerRun.screen(output));
	}

	[Fact]
	public void savedStateComesBackAndKeepsThePlayersChanges()
	{
		var u = "UserVO.STORAGE_";
		// Times are saved as ticks relative to now, so an hour-old HOUR_BONUS_TIME must leave
		// 06:59: on the hour bonus clock.
		var prefs = new[] { "SETTINGS.SETTINGS_LANGUAGE=ru", u + "MONEY=777", u + "LIFE=44", u + "LEVEL=120", u + "BONUS_WHELL_COUNT=3", u + "IS_FIRST_BONUS_WHELL_RUN=0",
			u + "START_LIFE_TIME=" + DateTime.Now.AddMinutes(-3).Ticks, u + "HOUR_BONUS_TIME=" + DateTime.Now.AddHours(-1).Ticks, u + "HOUR_BONUS_MONEY=37",
			u + "OPENED_LEVEL=4", u + "OPENING_LEVEL=100", u + "START_AUTO_OPEN_LEVEL_TIME=" + DateTime.Now.AddDays(-2).Ticks, u + "HAS_SMART_BONUS=1",
			u + "HAS_REMOVE_AD=1", u + "HAS_MULT_TWO=1", "SETTINGS.IS_RATE=0", "SETTINGS.VIBRO_ON=0", "SETTINGS.SOUND_ON=0", "SETTINGS.QUESTION_INDEX=2" };
		var dir = data(prefs);
		var screen = PlayerRun.screen(play(dir, "wait 2.5", "screen", "Main.switchSoundOn", "Main.openMarketApplication", "Dialogs.closeCurrentDialog",
			"Dialogs.showChangeMoneyToLifeDialog", "ChangeMoneyToLifeDialog.changeMoneyToLife 0", "Dialogs.closeCurrentDialog", "Main.startGame", "Main.changeLanguage en"));
		Assert.Contains("/Canvas/TopPanel/moneyText: 777\n", screen);
		Assert.Contains("/Canvas/TopRight/soundOffImage\n", screen);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog/timeText: 06:59:", screen);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog/bonusMoneyText: 37\n", screen);
		// The first exchange offer turns 50 coins into 5 lives (777 to 727, 44 to 49); the other
		// commands set sound, rating and language, and the run moves QUESTION_INDEX from 2 to 3.
		var changed = new[] { u + "MONEY=727", u + "LIFE=49", "SETTINGS.SOUND_ON=1", "SETTINGS.IS_RATE=1", "SETTINGS.SETTINGS_LANGUAGE=en", "SETTINGS.QUESTION_INDEX=3" };
		// The later entry wins for each key, so MONEY=777 followed by MONEY=727 expects 727;
		// comparing whole dictionaries also fails on any extra or missing saved key.
		Assert.Equal(prefs.Concat(changed).GroupBy(p => p.Split('=')[0]).ToDictionary(g => g.Key, g => g.Last().Split('=')[1]), saved(dir));
	}

	[Fact]
	public void wheelSectorsGiveTheirBonus()
	{
		// Each entry is a rotation, a bonus type and a value; neighbours such as 10 and 11 pin the
		// sector edges, and 348 with 10 shows the first sector wrapping past 0.
		foreach (var sector in new[] { "348 1 50", "10 1 50", "11 0 0", "33 0 900", "55 0 900", "56 0 0", "79 0 500", "101 0 500", "102 0 0", "123 1 20", "145 1 20",
			"146 0 0", "169 1 15", "190 1 15", "191 0 0", "214 0 750", "235 0 750", "259 0 250", "280 0 250", "304 1 30", "326 1 30", "327 0 0" })
		{
			var rotation = sector.Split(' ').Select(int.Parse).ToArray();
			var bonus = BonusWhellPanel.Bonus.getByRotation(rotation[0]);
			Assert.Equal((rotation[0], rotation[1], rotation[2]), (rotation[0], bonus.type, bonus.value));
		}
	}
}

public class HourBonusTests
{
	[Fact]
	public void hourBonusCountsDownThenPaysAndCloses()
	{
		var dir = data("SETTINGS.SETTINGS_LANGUAGE=ru");
		// A fresh game opens the hour bonus dialog by itself, with a countdown under 20 s: at 1.5
		// s the clock reads 00:00:1x and the button is disabled, and by 17 s it is enabled. The
		// expected 530 is the 500 coins a fresh game has plus the 30 paid.
		var output = play(dir, "wait 1.5", "screen", "wait 15.5", "screen", "HourBonusDialog.getBonus", "wait 2.5", "screen");
		var waiting = screen(output, 0);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog/timeText: 00:00:1", waiting);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog/bonusMoneyText: 30\n", waiting);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog/btnGetBonus [disabled]\n", waiting);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog/btnGetBonus\n", screen(output, 1));
		Assert.Contains("/Canvas/TopPanel/moneyText: 530\n", screen(output));
		Assert.DoesNotContain("hourBonusDialog", screen(output));
		Assert.Equal("31", saved(dir)["UserVO.STORAGE_HOUR_BONUS_MONEY"]);
	}
}

public class LevelStepAndLivesTests
{
	[Fact]
	public void levelStepIsPaidForThenTheGameStarts()
	{
		var dir = data("SETTINGS.SETTINGS_LANGUAGE=ru", "UserVO.STORAGE_LEVEL=50");
		// At level 50, startGame is stopped by a level step with a 30-minute clock and a price of
		// 100. Paying lets the second startGame show the game panel and leaves 400 coins, while a
		// player with 50 coins is sent to the buy-money dialog.
		var output = play(dir, "Dialogs.closeCurrentDialog", "Main.startGame", "wait 1.5", "screen", "LevelStepDialog.openStepLevel", "Main.startGame", "wait 2.5", "screen");
		Assert.Contains("/Canvas/Dialogs/levelStepDialog/timeText: 00:29:5", screen(output, 0));
		Assert.Contains("/Canvas/Dialogs/levelStepDialog/moneyText: Открыть сейчас за 100\n", screen(output, 0));
		Assert.Contains("/Canvas/Game\n", screen(output));
		Assert.Contains("/Canvas/TopPanel/moneyText: 400\n", screen(output));
		var poor = screen(play(data("SETTINGS.SETTINGS_LANGUAGE=ru", "UserVO.STORAGE_LEVEL=50", "UserVO.STORAGE_MONEY=50"),
			"Dialogs.closeCurrentDialog", "Main.startGame", "LevelStepDialog.openStepLevel", "wait 0.5", "screen"));
		Assert.Contains("/Canvas/Dialogs/buyMoneyDialog/moneyText: У вас 50 монет\n", poor);
		Assert.DoesNotContain("/Canvas/Game\n", poor);
	}

	[Fact]
	public void noLivesMakeThePlayerWaitForTheNext()
	{
		// Setting START_LIFE_TIME 600 - 8 seconds back puts the next life 8 s away on a ten-minute
		// clock. The first dump shows 00:0x; 10 s later one life has come, the clock has restarted
		// at 09:xx and no game has started.
		var output = play(data("SETTINGS.SETTINGS_LANGUAGE=ru", "UserVO.STORAGE_LIFE=0", "UserVO.STORAGE_START_LIFE_TIME=" + DateTime.Now.AddSeconds(8 - 600).Ticks),
			"Dialogs.closeCurrentDialog", "Main.startGame", "wait 1.5", "screen", "wait 10", "screen");
		Assert.Contains("/Canvas/Dialogs/waitLifeDialog/timeText: 00:0", screen(output, 0));
		Assert.Contains("/Canvas/Dialogs/waitLifeDialog/timeText: 09:", screen(output));
		Assert.Contains("/Canvas/TopPanel/lifeText: 1\n", screen(output));
		Assert.DoesNotContain("/Canvas/Game\n", screen(output));
	}
}

/// <summary>
/// The fixture is one running game shared by every test here, so each test must leave game.user as
/// it found it.
/// </summary>
[Collection("in-process game")]
public class EconomyRuleTests
{
	private readonly InProcessGame game;

	public EconomyRuleTests(InProcessGame game)
	{
		this.game = game;
	}

	private static UserVO copy(UserVO from, UserVO to)
	{
		foreach (var field in typeof(UserVO).GetFields(BindingFlags.Public | BindingFlags.Instance))
			field.SetValue(to, field.GetValue(from));
		return to;
	}

	private static UserVO blank()
	{
		// GetUninitializedObject runs no constructor or field initializer, so no UserVO code runs
		// for the spare copy.
		return (UserVO)RuntimeHelpers.GetUninitializedObject(typeof(UserVO));
	}

	private void withUser(Action<UserVO> test)
	{
		var kept = copy(game.user, blank());
		try
		{
			test(game.user);
		}
		finally
		{
			// The restore sits in finally, so a failed assertion still puts the shared user back;
			// change is then called on the restored fields.
			copy(kept, game.user).change();
		}
	}

	[Fact]
	public void livesGrowBackEveryTenMinutesUpToTen()
	{
		withUser(user =>
		{
			// With both values set to 10: 25 minutes back gives two lives and 04:59 to the third,
			// five hours back stops at 10, and a count above the cap stays as it is while the
			// clock shows --:--.
			user.maxIncLife = user.minuteIncLife = 10;
			user.life = 3;
			user.startLifeTime = DateTime.Now.AddMinutes(-25);
			Timer.onSecondTickCallback();
			Assert.Equal((5, "04:59"), (user.life, user.getAddLifeTime()));
			user.life = 0;
			user.startLifeTime = DateTime.Now.AddHours(-5);
			Timer.onSecondTickCallback();
			Assert.Equal(10, user.life);
			user.life = 12;
			user.startLifeTime = DateTime.Now.AddHours(-5);
			Timer.onSecondTickCallback();
			Assert.Equal((12, "--:--"), (user.life, user.getAddLifeTime()));
		});
	}

	[Fact]
	public void eachLevelStepIsOpenedOnceForItsTimeOrPrice()
	{
		withUser(user =>
		{
			user.money = 1000;
			// The assertions give each step its own wait and price: 30 minutes and 100 coins at
			// level 50, 40 minutes and 150 at level 100, and level 99 is still inside the first
			// step.
			user.openedLevel = user.openingLevel = 0;
			user.level = 50;
			Assert.False(user.checkLevelStep());
			Assert.Equal("00:29:59", user.getOpenLevelStepTime());
			user.openLevelStep();
			Assert.Equal((900, 3), (user.money, user.openedLevel));
			user.level = 99;
			Assert.True(user.checkLevelStep());
			user.level = 100;
			Assert.False(user.checkLevelStep());
			Assert.Equal("00:39:59", user.getOpenLevelStepTime());
			user.openLevelStep();
			Assert.Equal((750, 4), (user.money, user.openedLevel));
			user.level = 150;
			Assert.False(user.checkLevelStep());
			// Once the step's wait has passed, the clock is empty and opening costs nothing, but
			// checkLevelStep passes only after openLevelStep.
			user.startAutoOpenLevelTime = DateTime.Now.AddMinutes(-51);
			Assert.False(user.checkLevelStep());
			Assert.Equal("", user.getOpenLevelStepTime());
			user.openLevelStep();
			Assert.Equal((750, 5), (user.money, user.openedLevel));
			Assert.True(user.checkLevelStep());
		});
	}

	[Fact]
	public void storageKeepsEveryFieldOfTheUser()
	{
		var source = copy(game.user, blank());
		source.money = 11;
		source.life = 12;
		source.level = 13;
		source.bonusWhellCount = 14;
		source.hourBonusMoney = 15;
		source.openedLevel = 16;
		source.openingLevel = 17;
		source.isFirstBonusWhellRun = !source.isFirstBonusWhellRun;
		source.startLifeTime = new DateTime(2001, 1, 1);
		source.hourBonusTime = new DateTime(2002, 2, 2);
		source.startAutoOpenLevelTime = new DateTime(2003, 3, 3);
		source.hasSmartBonus = source.hasRemoveAd = source.hasMultTwo = true;
		source.changeBuyContent();
		Storage.saveUserToStorage(source);
		// loaded starts from the user's values, so a field that storage skips would differ from
		// source's; the user is saved back only after the load, which restores storage for the
		// other tests.
		var loaded = copy(game.user, blank());
		Storage.loadUserFromStorage(loaded);
		Storage.saveUserToStorage(game.user);
		game.user.change();
		foreach (var field in typeof(UserVO).GetFields(BindingFlags.Public | BindingFlags.Instance))
			Assert.Equal((field.Name, field.GetValue(source)), (field.Name, field.GetValue(loaded)));
	}
}
