// Stand-in for the Soomla store (a billing service is not rebuilt: it lists the goods, keeps balances in memory from its start and answers every purchase unpaid).
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreInfo
	{
		public static List<VirtualGood> Goods = new List<VirtualGood>();
	}

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.Goods = new List<VirtualGood>(storeAssets.GetGoods());
			StoreInventory.Balances.Clear();
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
		}

		public static void StartIabServiceInBg()
		{
			StoreEvents.OnIabServiceStarted?.Invoke();
		}

		public static void StopIabServiceInBg()
		{
			StoreEvents.OnIabServiceStopped?.Invoke();
		}
	}

	public static class StoreInventory
	{
		internal static Dictionary<string, int> Balances = new Dictionary<string, int>();

		// No purchase is ever made: the market is reported cancelled.
		public static void BuyItem(string itemId)
		{
			VirtualGood good = StoreInfo.Goods.Find(g => g.ItemId == itemId);
			if (good == null)
			{
				StoreEvents.OnUnexpectedErrorInStore?.Invoke("unknown item " + itemId);
				return;
			}
			StoreEvents.OnMarketPurchaseStarted?.Invoke(good);
			StoreEvents.OnMarketPurchaseCancelled?.Invoke(good);
		}

		public static int GetItemBalance(string itemId)
		{
			int balance;
			Balances.TryGetValue(itemId, out balance);
			return balance;
		}

		// Tests only: gives a listed good and reports it as a completed purchase.
		public static void GiveItem(string itemId, int amount)
		{
			VirtualGood good = StoreInfo.Goods.Find(g => g.ItemId == itemId);
			if (good == null)
			{
				StoreEvents.OnUnexpectedErrorInStore?.Invoke("unknown item " + itemId);
				return;
			}
			int balance = GetItemBalance(itemId) + amount;
			Balances[itemId] = balance;
			StoreEvents.OnGoodBalanceChanged?.Invoke(good, balance, amount);
			StoreEvents.OnItemPurchased?.Invoke(good, "");
		}
	}
}
