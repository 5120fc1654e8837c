/*
 * End-to-end tests that run the player in its own process through PlayerRun.play. Each test first
 * builds a fresh data folder, with saved prefs given as "key=value", then feeds the player typed
 * commands: "wait n", "key", "screen" and Class.method calls. The assertions check the printed
 * screen dumps, the raw console lines, and the PlayerPrefs.json left behind. screen(output, n)
 * picks the n-th dump, or the last one by default. Some tests reuse one folder across several runs
 * to check what the game keeps between starts.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using static PlayerRun;

public class GameTests
{
	/// <summary>
	/// Saved language preset in the key=value form that data() writes into PlayerPrefs.json.
	/// </summary>
	private const string RU = "SETTINGS.SETTINGS_LANGUAGE=ru";

	[Fact]
	public void firstStartShowsTopPanelAndLanguageDialog()
	{
		// With empty prefs, the fresh-start values apply: 500 money, 85 lives, level 1. Each
		// expected line ends in "\n" so that, say, "500" cannot also match "5000".
		var screen = PlayerRun.screen(play(data(), "wait 3", "screen"));
		Assert.Contains("/Canvas/TopPanel/moneyText: 500\n", screen);
		Assert.Contains("/Canvas/TopPanel/lifeText: 85\n", screen);
		Assert.Contains("/Canvas/TopPanel/levelText: 1\n", screen);
		Assert.Contains("/Canvas/TopPanel/ratingText: Ясли\n", screen);
		Assert.Contains("/Canvas/Start\n", screen);
		Assert.Contains("/Canvas/Dialogs/languageDialog\n", screen);
	}

	[Fact]
	public void chosenLanguageGivesItsTextsAndQuestionsAndIsKept()
	{
		var data = PlayerRun.data();
		// The same folder is played three times, so later runs see what earlier ones saved. Dump 0
		// comes right after switching to English: the language dialog is gone, the hour bonus
		// dialog is up, and the rating reads in English.
		var screen = PlayerRun.screen(play(data, "wait 1", "Main.changeLanguage en", "wait 1", "screen", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 1", "screen"), 0);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog\n", screen);
		Assert.DoesNotContain("languageDialog", screen);
		Assert.Contains("/Canvas/TopPanel/ratingText: Nursery\n", screen);
		// This run never changes language yet shows an English question, which proves the choice
		// was saved.
		screen = PlayerRun.screen(play(data, "wait 2", "screen", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 1", "screen"));
		Assert.Contains("/Canvas/Game/questionUI: How many planets are in the Solar System?\n", screen);
		Assert.Contains("/Canvas/Dialogs/hourBonusDialog\n", PlayerRun.screen(play(data, "wait 2", "screen")));
	}

	[Fact]
	public void playShowsQuestionThenTimerCountsDown()
	{
		// Two dumps, one a second after starting and one four seconds later.
		var output = play(data(RU), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 1", "screen", "wait 4", "screen");
		var screen = PlayerRun.screen(output, 0);
		Assert.Contains("/Canvas/Game/questionUI: Столица Австралии?\n", screen);
		// One second in, the answers are still disabled; by the second dump answer4 has no
		// "[disabled]" mark.
		Assert.Contains("/Canvas/Game/answers/answer2 [disabled]\n/Canvas/Game/answers/answer2/text: Канберра\n", screen);
		screen = PlayerRun.screen(output);
		// A range rather than one value, so a few seconds of scheduling slack still pass.
		Assert.Matches("timerText: 00:2[1-4]\n", screen);
		Assert.Contains("/Canvas/Game/answers/answer4\n/Canvas/Game/answers/answer4/text: Перт\n", screen);
	}

	[Fact]
	public void rightAnswerWinsLevelAndMoney()
	{
		// Answer 2 (Канберра, as the previous test shows) is chosen after 4 seconds, once the
		// answers are enabled; the win dialog is read 7 seconds later.
		var output = play(data(RU), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 4", "Game.setUserAnswer 2", "wait 7", "screen", "Dialogs.closeCurrentDialog", "wait 1", "screen");
		var screen = PlayerRun.screen(output, 0);
		// winMoney 1 is incMoneyByTrueAnswer(1) for a first right answer, so money goes from 500
		// to 501.
		Assert.Contains("/Canvas/Dialogs/winDialog/winLevel: 2\n/Canvas/Dialogs/winDialog/winMoney: 1\n/Canvas/Dialogs/winDialog/winPercentTrueAnswer: 60% ответили верно\n/Canvas/Dialogs/winDialog/winPercentFalseAnswer: 40% ответили неверно\n/Canvas/Dialogs/winDialog/winTrueAnswer: Канберра\n", screen);
		Assert.Contains("/Canvas/TopPanel/moneyText: 501\n", screen);
		Assert.Contains("Particles: salut1", output);
		// Closing the win dialog returns to the start screen with the game panel gone.
		screen = PlayerRun.screen(output);
		Assert.Contains("/Canvas/Start\n", screen);
		Assert.DoesNotContain("/Canvas/Game\n", screen);
		Assert.DoesNotContain("winDialog", screen);
	}

	[Fact]
	public void wrongAnswerCostsLifeAndOffersMultTwoAtTwoLives()
	{
		// Answer 1 is wrong: lives fall from the saved 3 to 2, and at two lives the mult-two offer
		// opens alongside the lose dialog.
		var screen = PlayerRun.screen(play(data(RU, "UserVO.STORAGE_LIFE=3"), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 4", "Game.setUserAnswer 1", "wait 7", "screen"));
		Assert.Contains("/Canvas/TopPanel/lifeText: 2\n", screen);
		Assert.Contains("/Canvas/Dialogs/loseDialog\n", screen);
		Assert.Contains("/Canvas/Dialogs/multTwoDialog\n", screen);
	}

	[Fact]
	public void timeRunningOutLosesLikeWrongAnswer()
	{
		// Waiting 33 seconds outlasts the timer; a life is lost (85 to 84) just as for a wrong
		// answer.
		var screen = PlayerRun.screen(play(data(RU), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 33", "screen"));
		Assert.Contains("/Canvas/Game/timerText: 00:00\n", screen);
		Assert.Contains("/Canvas/TopPanel/lifeText: 84\n", screen);
		Assert.Contains("/Canvas/Dialogs/loseDialog\n", screen);
	}

	[Fact]
	public void helpsCostMoneyAndWork()
	{
		// Two helps are bought back to back, then the viewers' help; money is checked after each
		// stage.
		var output = play(data(RU), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 4",
			"Game.show3MaybeTrueAnswer", "Game.removeTwoWrongAnswers", "wait 3", "screen", "Game.showViewersHelp", "wait 1", "screen", "wait 4", "screen");
		var screen = PlayerRun.screen(output, 0);
		// The first two helps cost 30 together: 500 to 470.
		Assert.Contains("/Canvas/TopPanel/moneyText: 470\n", screen);
		// Remove-two fades and disables answers 1 and 3, keeps the right answer 2, and disables
		// its own button.
		Assert.Contains("/Canvas/Game/answers/answer1 [disabled] [faded]\n", screen);
		Assert.Contains("/Canvas/Game/answers/answer2\n", screen);
		Assert.Contains("/Canvas/Game/answers/answer3 [disabled] [faded]\n", screen);
		Assert.Contains("/Canvas/Game/btnRemoveTwoWrongAnswers [disabled]\n", screen);
		// The timer from dump 0 is kept to compare with dump 1, taken a second later during the
		// viewers' help.
		var timer = Regex.Match(screen, "timerText: (.*)\n").Groups[1].Value;
		screen = PlayerRun.screen(output, 1);
		Assert.DoesNotContain("/Canvas/Game/answers\n", screen);
		// While the viewers' help is shown, the answers panel is hidden, its percentages add up to
		// 100, and the timer stands still.
		Assert.Equal(100, Regex.Matches(screen, "viewersHelp/answer\\d: (\\d+)%").Sum(m => int.Parse(m.Groups[1].Value)));
		Assert.Contains("/Canvas/Game/timerText: " + timer + "\n", screen);
		// Four seconds later the help is gone, the answers are back, and money has dropped another
		// 30, to 440.
		screen = PlayerRun.screen(output);
		Assert.Contains("/Canvas/TopPanel/moneyText: 440\n", screen);
		Assert.Contains("/Canvas/Game/answers\n", screen);
		Assert.DoesNotContain("viewersHelp", screen);
		// Forty presses, each followed by a dump, with 5000 money so none is refused; every dump
		// is checked rather than one.
		var helps = Enumerable.Repeat(new[] { "Game.showViewersHelp", "screen" }, 40).SelectMany(c => c);
		output = play(data(RU, "UserVO.STORAGE_MONEY=5000"), new[] { "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 4" }.Concat(helps).ToArray());
		// Exactly one answer in each dump gets more than 33%.
		for (int n = 0; n < 40; n++)
			Assert.Single(Regex.Matches(PlayerRun.screen(output, n), "viewersHelp/answer\\d: (\\d+)%"), m => int.Parse(m.Groups[1].Value) > 33);
	}

	[Fact]
	public void helpsWithoutTheirMoneyCantBePressed()
	{
		// With 15 money, only show3MaybeTrueAnswer stays pressable.
		var screen = PlayerRun.screen(play(data(RU, "UserVO.STORAGE_MONEY=15"), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 4", "screen"));
		Assert.Contains("/Canvas/Game/btnShow3MaybeTrueAnswer\n", screen);
		Assert.Contains("/Canvas/Game/btnRemoveTwoWrongAnswers [disabled]\n", screen);
		Assert.Contains("/Canvas/Game/btnShowViewersHelp [disabled]\n", screen);
	}

	[Fact]
	public void nextQuestionFollowsUntilTheBaseEnds()
	{
		// Starting at saved question index 3, each nextQuestion brings a new question with its
		// answers disabled again.
		var screen = PlayerRun.screen(play(data(RU, "SETTINGS.QUESTION_INDEX=3"), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 4", "Game.nextQuestion", "wait 2", "screen", "Game.nextQuestion", "wait 2", "screen"), 0);
		Assert.Contains("/Canvas/Game/questionUI: Химический символ золота?\n", screen);
		Assert.Contains("/Canvas/Game/answers/answer1 [disabled]\n", screen);
		// At index 5 the question base is used up: an alert says so and the start screen stays.
		screen = PlayerRun.screen(play(data(RU, "SETTINGS.QUESTION_INDEX=5"), "wait 1", "Dialogs.closeCurrentDialog", "Main.startGame", "wait 1", "screen"));
		Assert.Contains("/Canvas/Dialogs/alertDialog/caption: Вопросы закончились\n", screen);
		Assert.Contains("/Canvas/Start\n", screen);
	}

	[Fact]
	public void soundOffPlaysNothingAndIsKept()
	{
		var data = PlayerRun.data(RU);
		// The switch turns the sound off from its default; no "Sound:" line is printed afterwards,
		// even during the game.
		var output = play(data, "wait 1", "Dialogs.closeCurrentDialog", "Main.switchSoundOn", "screen", "Main.startGame", "wait 1");
		Assert.Contains("/Canvas/TopRight/soundOffImage\n", PlayerRun.screen(output));
		Assert.DoesNotContain("Sound:", output);
		Assert.Equal("0", saved(data)["SETTINGS.SOUND_ON"]);
	}

	[Fact]
	public void rateOpensStorePageAndHidesButton()
	{
		var data = PlayerRun.data(RU);
		// Rating prints an OpenURL to the market page, removes the button, and saves IS_RATE as 1.
		var output = play(data, "wait 1", "Dialogs.closeCurrentDialog", "Main.openMarketApplication", "wait 1", "screen");
		Assert.Contains("OpenURL: market://details?id=", output);
		Assert.DoesNotContain("btnRate", PlayerRun.screen(output));
		Assert.Equal("1", saved(data)["SETTINGS.IS_RATE"]);
	}

	[Fact]
	public void backKeyOpensExitOrStopDialogElseClosesDialog()
	{
		// Escape, in order: it closes the hour bonus dialog, opens the exit dialog, then closes
		// it; during a game it opens the stop dialog; stopGame returns to start.
		var output = play(data(RU), "wait 1", "key Escape", "wait 1", "screen", "key Escape", "wait 1", "screen", "key Escape", "wait 1", "screen",
			"Dialogs.closeCurrentDialog", "Main.startGame", "wait 1", "key Escape", "wait 1", "screen", "Main.stopGame", "wait 1", "screen");
		Assert.DoesNotContain("hourBonusDialog", PlayerRun.screen(output, 0));
		Assert.Contains("/Canvas/Dialogs/exitDialog\n", PlayerRun.screen(output, 1));
		Assert.DoesNotContain("exitDialog", PlayerRun.screen(output, 2));
		Assert.Contains("/Canvas/Dialogs/stopGameDialog\n", PlayerRun.screen(output, 3));
		var screen = PlayerRun.screen(output);
		Assert.DoesNotContain("stopGameDialog", screen);
		Assert.DoesNotContain("/Canvas/Game\n", screen);
		Assert.Contains("/Canvas/Start\n", screen);
	}

	[Fact]
	public void applicationCloseSavesAndQuits()
	{
		var data = PlayerRun.data(RU);
		// The run ends with "wait 60", so finishing in under 30 seconds proves applicationClose
		// quit the player early.
		var clock = Stopwatch.StartNew();
		// Exchanging option 0 spends 50 (500 to 450); the saved 450 shows the close wrote the
		// prefs.
		play(data, "wait 1", "ChangeMoneyToLifeDialog.changeMoneyToLife 0", "Main.applicationClose", "wait 60");
		Assert.True(clock.Elapsed.TotalSeconds < 30);
		Assert.Equal("450", saved(data)["UserVO.STORAGE_MONEY"]);
	}
}
