/*
 * Checks question parsing directly, and rating names and per-answer money through the shared
 * in-process game. That game is one instance for the whole collection, so any value a test changes
 * must be put back.
 */
using UnityEngine;

public class QuestionTests
{
	[Fact]
	public void questionReadsItsFieldsAndPercentages()
	{
		// "ё" is read as "е", the escaped newline survives, and kol 3 with pr 2 gives shares of 66
		// and 34, adding to 100.
		var question = new QuestionVO(new JSONObject("{\"vo\":\"Ёж\\nили ёлка?\",\"ot_1\":\"a\",\"ot_2\":\"b\",\"ot_3\":\"c\",\"ot_4\":\"d\",\"otv\":3,\"kol\":3,\"pr\":2}"));
		Assert.Equal("Еж\nили елка?", question.question);
		Assert.Equal(new[] { "a", "b", "c", "d" }, question.answers);
		Assert.Equal(3, question.numTrueAnswer);
		Assert.Equal(66, question.getPercentTrueAnswer());
		Assert.Equal(34, question.getPercentFalseAnswer());
		// String-valued fields parse like numbers, and a zero count gives 100% false.
		question = new QuestionVO(new JSONObject("{\"vo\":\"?\",\"ot_1\":\"a\",\"ot_2\":\"b\",\"ot_3\":\"c\",\"ot_4\":\"d\",\"otv\":\"3\",\"kol\":\"0\",\"pr\":\"0\"}"));
		Assert.Equal(3, question.numTrueAnswer);
		Assert.Equal(100, question.getPercentFalseAnswer());
	}
}

[Collection("in-process game")]
public class RatingTests
{
	private readonly InProcessGame game;

	public RatingTests(InProcessGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ratingStepsAtItsLevels()
	{
		// Ratings step at level 10 and keep a top name for very high levels.
		Assert.Equal("Ясли", UserVO.getRating(9).getName());
		Assert.Equal("Садик", UserVO.getRating(10).getName());
		Assert.Equal("Студент", UserVO.getRating(50).getName());
		Assert.Equal("Гений", UserVO.getRating(5000).getName());
	}

	[Fact]
	public void moneyPerAnswerGrowsWithTheRunOfTrueAnswers()
	{
		int money = game.user.money;
		// The first seven rewards are n(n+1)/2 (1, 3, … 28), but the eighth rises by 7, not 8, to
		// 35; together they make 119. Money is restored afterwards because the game is shared.
		Assert.Equal(new[] { 1, 3, 6, 10, 15, 21, 28, 35 }, Enumerable.Range(1, 8).Select(n => game.user.incMoneyByTrueAnswer(n)).ToArray());
		Assert.Equal(money + 119, game.user.money);
		game.user.money = money;
	}
}
