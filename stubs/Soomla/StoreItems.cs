// Stand-in for the Soomla store's item types (a billing service is not rebuilt: items are plain names and ids).
namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public string Name;
		public string ItemId;
	}

	public abstract class PurchasableVirtualItem : VirtualItem { }
	public abstract class VirtualGood : PurchasableVirtualItem { }
	public class LifetimeVG : VirtualGood { }
	public class EquippableVG : LifetimeVG { }
	public class UpgradeVG : LifetimeVG { }
	public class VirtualCurrency : VirtualItem { }
	public class MarketItem { }

	public interface IStoreAssets
	{
		VirtualGood[] GetGoods();
	}
}
