/*
 * Checks three helpers without a scene: a serialize and deserialize round trip, PurchaseData's gem
 * amount per product id, and GameSettings reading stage and item data from prefs saved before the
 * component is added.
 */
using System.Collections.Generic;
using MyUtils;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void SerializeUtilsRoundTripsAValue()
	{
		List<int> burst = new List<int> { 3, 14, 41 };
		string text = SerializeUtils.Serialize(burst);
		Assert.Equal(burst, SerializeUtils.Deserialize<List<int>>(text));
	}

	[Fact]
	public void PurchaseDataGivesTheGemsOfEachAppleProduct()
	{
		Play.Fresh();
		GameObject go = new GameObject("PurchaseObject");
		go.AddComponent<StoreKitGUIManager>();
		PurchaseData data = go.AddComponent<PurchaseData>();
		Assert.Equal(5, data.getGemApple("jp.co.robot.8bitPuzzle.0001"));
		Assert.Equal(12, data.getGemApple("jp.co.robot.8bitPuzzle.00002"));
		// A product id that is not known gives 0 gems.
		Assert.Equal(0, data.getGemApple("jp.co.robot.8bitPuzzle.9999"));
	}

	[Fact]
	public void GameSettingsReadsTheItemTableOwnedItemsAndStageLife()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("stageNumber", 1);
		PlayerPrefs.SetInt("chara1i0", 1);
		PlayerPrefs.SetInt("chara1i2", 1);
		// Prefs are saved before AddComponent, so GameSettings reads stage 1 and the two owned
		// items when it is added.
		GameSettings settings = new GameObject("GameSettings").AddComponent<GameSettings>();
		Assert.Equal("002", settings.monsterName);
		Assert.Equal(36000, settings.getMonsterLife(0));
		// An argument past the 36000 life gives 0, not a negative number.
		Assert.Equal(0, settings.getMonsterLife(40000));
		// chara1i0 and chara1i2 map to items 1 and 9, so character 1 deals ten times one plus
		// their attack levels, and character 0, owning nothing, deals 10.
		int expected = 1 + settings.getItemAtkLv(1) + settings.getItemAtkLv(9);
		Assert.Equal(expected * 10, settings.getDamage(1));
		Assert.Equal(10, settings.getDamage(0));
		// Stage 1's prizes are items 3, 4 and 5.
		Assert.Equal(new[] { 3, 4, 5 }, settings.prizes);
		Assert.Equal(2, settings.getCharaItemCount(1));
	}
}
