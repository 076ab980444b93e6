/*
 * Tests the No-ADS store screen reached from the settings panel by OpenStore, using the Soomla
 * store events, goods and balances. Good is the item id of its one virtual good.
 */
using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests : Play
{
	const string Good = "no_ads";

	void OpenStore()
	{
		Start();
		Run("tap btnSettings", "wait 1", "tap btnNoADS", "wait 1");
		Assert.Equal("scene: scNoAdvertisement", Output.Last(l => l.StartsWith("scene: ")));
	}

	[Fact]
	public void NoADSButtonOpensTheStartedStoreAndBackStopsItForTheMenu()
	{
		bool stopped = false;
		// The handler is removed before the assert so that it does not outlive the test.
		Action stop = () => stopped = true;
		StoreEvents.OnIabServiceStopped += stop;
		OpenStore();
		Assert.Equal(new[] { Good }, NoADSLocalStoreInfo.VirtualGoods.Select(g => g.ItemId));
		Assert.Equal(0, NoADSLocalStoreInfo.GoodsBalances[Good]);
		Assert.Equal("Want to enjoy the game with NO ADS?", Label("txtWantToEnjoy"));
		Assert.Equal("Go ahead and turn them off forever!", Label("txtGoAhead"));
		Assert.InRange(Find("btnDisableADS").transform.position.y, -200f, 0f);
		Run("tap btnBack", "wait 1");
		StoreEvents.OnIabServiceStopped -= stop;
		Assert.True(stopped);
		Assert.Equal("scene: scMenu", Output.Last(l => l.StartsWith("scene: ")));
	}

	[Fact]
	public void BuyIsAnsweredUnpaidAndTheAdsStay()
	{
		OpenStore();
		// The purchase is started and then cancelled, so ads stay and the big banner comes back on
		// the menu.
		Run("tap btnDisableADS", "wait 1");
		Assert.True(Printed("log: onMarketPurchaseStarted") && Printed("log: onMarketPurchaseCancelled"));
		Assert.False(Config.Cfg.No_ADS);
		Assert.Equal(0, NoADSLocalStoreInfo.GoodsBalances[Good]);
		int n = Output.Count;
		Run("tap btnBack", "wait 2");
		Assert.Contains("log: Advertisement: big banner", Output.Skip(n));
	}

	[Fact]
	public void GivenGoodTurnsAdsOffForGoodAndDropsTheNoADSButton()
	{
		OpenStore();
		// Giving the good turns No_ADS on, changes the message and parks the buy button at -1000.
		StoreInventory.GiveItem(Good, 1);
		Run("wait 1");
		Assert.True(Config.Cfg.No_ADS && Printed("log: onItemPurchased"));
		Assert.Equal("Advertising is turned off", Label("txtWantToEnjoy"));
		Assert.Equal(-1000f, Find("btnDisableADS").transform.position.y);
		// A fresh Config in memory means the check after Start must read No_ADS from the saved
		// file.
		Config.Cfg = new Config();
		int n = Output.Count;
		Start();
		Run("wait 2", "tap btnSettings", "wait 1");
		Assert.True(Config.Cfg.No_ADS);
		// With ads off, no banner other than "no banner" is logged; Reset takes y 120 and No-ADS
		// is parked at -250.
		Assert.DoesNotContain(Output.Skip(n), l => l.EndsWith(" banner") && !l.EndsWith("no banner"));
		Assert.Equal(120f, Find("btnReset").transform.position.y);
		Assert.Equal(-250f, Find("btnNoADS").transform.position.y);
	}
}
