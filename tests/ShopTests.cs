/*
 * Store tests in two settings. ShopTests runs a separate player whose store owns nothing, so every
 * purchase fails. PaidShopTests drives the shared in-process game, where OpenIAB.payInTest marks a
 * product as paid before its button is pressed.
 */
using OnePF;
using static PlayerRun;

public class ShopTests
{
	[Fact]
	public void storeOwnsNothingForThePlayer()
	{
		// A fresh player's inventory query returns no purchases.
		Assert.Contains("Query inventory succeeded: {purchases: []}\n", play(data(), "wait 3"));
	}

	[Fact]
	public void unpaidPurchaseGivesNothingAndSecondPressWaits()
	{
		var buttons = new[] { "Money200", "Money400", "Money1000", "Money3000", "Money7500", "Money15000", "Roll", "SmartBonus", "MultTwo", "RemoveAd" };
		// Each of the 10 buttons is pressed twice with no wait between.
		var output = play(data(), buttons.SelectMany(b => new[] { "Billing.buy" + b, "Billing.buy" + b, "wait 2" }).Append("screen").ToArray());
		var screen = PlayerRun.screen(output);
		// Only 10 purchases start, not 20: a second press during an open purchase is refused with
		// the "wait for the purchase to finish" alert. Money and lives stay at their defaults.
		Assert.Equal(10, output.Split("Store: buying ").Length - 1);
		Assert.Equal(10, output.Split("Purchase failed: ").Length - 1);
		Assert.Contains("/Canvas/TopPanel/moneyText: 500\n", screen);
		Assert.Contains("/Canvas/TopPanel/lifeText: 85\n", screen);
		Assert.Contains("/Canvas/Dialogs/alertDialog/caption: Подождите завершения покупки\n", screen);
	}
}

[Collection("in-process game")]
public class PaidShopTests
{
	private readonly InProcessGame game;

	public PaidShopTests(InProcessGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// Returns only the output printed during this purchase: the length before the press marks
	/// where to cut, and 3 seconds of game time let it complete.
	/// </summary>
	private string buy(string sku, string button)
	{
		OpenIAB.payInTest(sku);
		int from = game.output.ToString().Length;
		Player.command("Billing.buy" + button);
		Player.run(3);
		return game.output.ToString().Substring(from);
	}

	[Fact]
	public void ownedProductsAreReadAtStart()
	{
		// The fixture paid ads_off, lifes and nabor_umnika before loading, so their flags, and the
		// 20/5 life limits from lifes, are read at start.
		var u = game.user;
		Player.run(1);
		Assert.True(u.hasRemoveAd && u.hasMultTwo && u.hasSmartBonus);
		Assert.Equal((20, 5), (u.maxIncLife, u.minuteIncLife));
	}

	[Fact]
	public void paidMoneyAndSpinsAreGivenAndConsumed()
	{
		var u = game.user;
		// Gold packs are consumed after paying and add exactly their amount; koleso adds 3 wheel
		// spins.
		foreach (var n in new[] { 200, 400, 1000, 3000, 7500, 15000 })
		{
			int money = u.money;
			Assert.Contains("Consume purchase succeded: Purchase " + n + "gold\n", buy(n + "gold", "Money" + n));
			Assert.Equal(money + n, u.money);
		}
		int spins = u.bonusWhellCount;
		Assert.Contains("Consume purchase succeded: Purchase koleso\n", buy("koleso", "Roll"));
		Assert.Equal(spins + 3, u.bonusWhellCount);
	}

	[Fact]
	public void paidProductsAreKept()
	{
		var u = game.user;
		var owned = (u.hasRemoveAd, u.hasMultTwo, u.hasSmartBonus, u.maxIncLife, u.minuteIncLife);
		// As if not bought yet; owned back at the end
		(u.hasRemoveAd, u.hasMultTwo, u.hasSmartBonus, u.maxIncLife, u.minuteIncLife) = (false, false, false, 10, 10);
		var (money, life) = (u.money, u.life);
		// No "Consume" line appears, so these products stay owned; nabor_umnika adds 1000 money
		// and 100 lives.
		Assert.DoesNotContain("Consume", buy("nabor_umnika", "SmartBonus"));
		Assert.Equal((money + 1000, life + 100, true), (u.money, u.life, u.hasSmartBonus));
		Assert.DoesNotContain("Consume", buy("lifes", "MultTwo"));
		Assert.Equal((true, 20, 5), (u.hasMultTwo, u.maxIncLife, u.minuteIncLife));
		Assert.DoesNotContain("Consume", buy("ads_off", "RemoveAd"));
		Assert.True(u.hasRemoveAd);
		(u.hasRemoveAd, u.hasMultTwo, u.hasSmartBonus, u.maxIncLife, u.minuteIncLife) = owned;
	}
}
