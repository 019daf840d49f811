/*
 * Checks the shop's two tabs through Example commands: which preview, name, stats and costs a
 * selection shows, which of the unlock, upgrade and level panels are visible, and how buying moves
 * gold. The number given to the shop command is the starting gold, as the GameUtils.Gold checks
 * show. A tab command selects an item by index, and a buy command then acts on that selected item.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	private readonly Example example = new Example();

	/// <summary>
	/// Line endings become | so multi-line stats can be compared as one string.
	/// </summary>
	private string Text(string path) => example.Find(path).GetComponent<Text>().text.ReplaceLineEndings("|");
	/// <summary>
	/// Reads activeSelf only, so a panel counts as shown even when a parent is hidden.
	/// </summary>
	private bool Shown(string path) => example.Find(path).gameObject.activeSelf;
	private Image Preview(string tab) => example.Find(tab + " tab/preview").GetComponent<Image>();

	[Fact]
	public void TheCannonTabShowsTheSelectedCannon()
	{
		example.Run("shop 0");
		example.Run("wait 1");
		// Before any selection the tab shows the cannon, with capacity 10, an upgrade cost of 200
		// and the level panel's gold line hidden.
		Assert.Equal("cannon", Preview("canon").sprite.name);
		Assert.StartsWith("Capacity: 10|", Text("canon tab/stats"));
		Assert.Equal("200", Text("canon tab/upgrade/upgrade cost"));
		Assert.False(Shown("canon tab/level/gold line"));
		example.Run("canon 2");
		example.Run("wait 1");
		Assert.Equal("laser", Preview("canon").sprite.name);
		// The laser is at its last level: its stats show unlimited capacity, its upgrade cost
		// reads Maxed!, and two of its three level lines are shown.
		Assert.Equal("Capacity: Unlimited|Damage: 30 ~ 60|AOE: 2|Crit rate: 0.1", Text("canon tab/stats"));
		Assert.Equal("1500", Text("canon tab/unlock/cost"));
		Assert.Equal("Maxed!", Text("canon tab/upgrade/upgrade cost"));
		var lines = example.Find("canon tab/level");
		Assert.Equal((true, true, false), (lines.GetChild(0).gameObject.activeSelf, lines.GetChild(1).gameObject.activeSelf, lines.GetChild(2).gameObject.activeSelf));
		// The preview material's _Value1 is 0 for the laser here and 1 for the locked mortar
		// below.
		Assert.Equal(0, Preview("canon").material.GetFloat("_Value1"));
		example.Run("canon 1");
		example.Run("wait 1");
		Assert.Equal("mortar", Text("canon tab/name"));
		// A locked unit shows only the unlock panel with its cost, plus its lock icon in the item
		// list.
		Assert.Equal((true, false, false), (Shown("canon tab/unlock"), Shown("canon tab/upgrade"), Shown("canon tab/level")));
		Assert.StartsWith("Capacity: 20|Damage: 10 ~ 20|", Text("canon tab/stats"));
		Assert.Equal("300", Text("canon tab/unlock/cost"));
		Assert.Equal(1, Preview("canon").material.GetFloat("_Value1"));
		Assert.True(Shown("canon tab/items/mortar/lock"));
	}

	[Theory]
	[InlineData("canon", "mortar", 1, 300, "500")]
	[InlineData("supporter", "engineer", 1, 400, "600")]
	public void BuyingTakesTheCostWhenTheGoldIsEnough(string tab, string unit, int index, int cost, string next)
	{
		// Gold is set to exactly the unlock cost, so the buy leaves 0 and a second buy has to
		// fail.
		example.Run("shop 0");
		example.Run("shop " + cost);
		example.Run(tab + " " + index);
		example.Run("buy " + tab);
		Assert.Equal(0, GameUtils.Gold);
		// There is exactly one message in all, so the shop commands send no UpdateMoneyMessage and
		// only the buy does.
		Assert.Equal(0, Assert.IsType<UpdateMoneyMessage>(Assert.Single(example.messages)).Gold);
		Assert.True(Shown(tab + " tab/upgrade"));
		Assert.False(Shown(tab + " tab/items/" + unit + "/lock"));
		// After unlocking, the upgrade panel appears with the next cost, 500 for the mortar and
		// 600 for the engineer.
		Assert.Equal(next, Text(tab + " tab/upgrade/upgrade cost"));
		Assert.False(Shown("not enough gold"));
		example.Run("buy " + tab);
		// The failed buy shows the not enough gold panel and changes neither the gold nor the
		// cost.
		Assert.True(Shown("not enough gold"));
		Assert.Equal(0, GameUtils.Gold);
		Assert.Equal(next, Text(tab + " tab/upgrade/upgrade cost"));
	}

	[Fact]
	public void AMaxedCannonTakesNothing()
	{
		example.Run("shop 1000");
		example.Run("canon 2");
		example.Run("buy canon");
		// The laser is maxed, so buying it leaves the 1000 gold untouched and sends no message.
		Assert.Equal(1000, GameUtils.Gold);
		Assert.Empty(example.messages);
	}

	[Fact]
	public void TheSupporterTabShowsTheSelectedSupporter()
	{
		example.Run("shop 0");
		example.Run("wait 1");
		// The supporter tab starts on the medic with an upgrade cost of 250.
		Assert.Equal("medic", Preview("supporter").sprite.name);
		Assert.Equal("250", Text("supporter tab/upgrade/upgrade cost"));
		example.Run("supporter 1");
		example.Run("wait 1");
		Assert.Equal("engineer", Text("supporter tab/name"));
		Assert.Equal("engineer", Preview("supporter").sprite.name);
		// Like the mortar, the locked engineer has _Value1 set to 1, with an unlock cost of 400.
		Assert.Equal(1, Preview("supporter").material.GetFloat("_Value1"));
		Assert.Equal("400", Text("supporter tab/unlock/cost"));
		Assert.True(Shown("supporter tab/items/engineer/lock"));
	}
}
