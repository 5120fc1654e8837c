using UnityEngine;

// The game run inside this test process, once (UserVO fills a static table), on a data folder of its own,
// with the server stand-in as its proxy; what it prints goes to output
public sealed class InProcessGame : IDisposable
{
	public readonly Server server = new Server();
	public readonly StringWriter output = new StringWriter();

	public InProcessGame()
	{
		// Set before Player.load so that the game loaded in this process uses them.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", PlayerRun.data());
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
		Console.SetOut(output);
		// The store holds these as owned from the start
		foreach (var sku in new[] { "ads_off", "lifes", "nabor_umnika" })
			OnePF.OpenIAB.payInTest(sku);
		// Russian is chosen and the first dialog closed, so the shared game starts on Start with
		// Russian texts.
		Player.load();
		Player.run(1);
		Player.command("Main.changeLanguage ru");
		Player.command("Dialogs.closeCurrentDialog");
		Player.run(1);
	}

	public UserVO user { get { return global::Main.instance.userVO; } }

	public void Dispose()
	{
		server.Dispose();
	}
}

/// <summary>
/// Every test class in this collection shares one InProcessGame, and xUnit runs them one after
/// another.
/// </summary>
[CollectionDefinition("in-process game")]
public class InProcessGameCollection : ICollectionFixture<InProcessGame>
{
}
