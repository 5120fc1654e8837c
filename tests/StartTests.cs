using static PlayerRun;

public class StartTests
{
	[Fact]
	public void firstStartShowsTopPanelAndLanguageDialog()
	{
		var screen = PlayerRun.screen(play(data(), "wait 3", "screen"));
		Assert.Contains("/Canvas/TopPanel/moneyText: 500\n", screen);
		Assert.Contains("/Canvas/TopPanel/lifeText: 85\n", screen);
		Assert.Contains("/Canvas/TopPanel/levelText: 1\n", screen);
		Assert.Contains("/Canvas/TopPanel/ratingText: Ясли\n", screen);
		Assert.Contains("/Canvas/Start\n", screen);
		Assert.Contains("/Canvas/Dialogs/languageDialog\n", screen);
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
		Assert.Equal("Ясли", UserVO.getRating(9).getName());
		Assert.Equal("Садик", UserVO.getRating(10).getName());
		Assert.Equal("Гений", UserVO.getRating(5000).getName());
	}
}
