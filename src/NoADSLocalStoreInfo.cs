using System.Collections.Generic;
using Soomla.Store;


/// <summary>
/// A local copy of the store's goods and their balances.
/// </summary>
public class NoADSLocalStoreInfo
{
	public static List<VirtualGood> VirtualGoods = null;
	public static Dictionary<string, int> GoodsBalances = null;

	public static void Init()
	{
		VirtualGoods = new List<VirtualGood>(StoreInfo.Goods);
		UpdateBalances();
	}

	public static void UpdateBalances()
	{
		GoodsBalances = new Dictionary<string, int>();
		foreach (VirtualGood good in VirtualGoods)
		{
			GoodsBalances[good.ItemId] = StoreInventory.GetItemBalance(good.ItemId);
		}
	}
}
