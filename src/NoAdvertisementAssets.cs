using Soomla.Store;


/// <summary>
/// The store's assets: one lifetime good that turns the ads off.
/// </summary>
public class NoAdvertisementAssets : IStoreAssets
{
	public static LifetimeVG NO_ADS_LTVG = new LifetimeVG { Name = "No Ads", ItemId = "no_ads" };

	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[] { NO_ADS_LTVG };
	}
}
