/*
 * Subscribes to Soomla store events on construction, acts on a few of them and logs most of the
 * rest. A completed item purchase sets Config.Cfg.No_ADS, saves the config and sets
 * Globals.ADSMarketStte to NO_ADS. Currency and good balance changes refresh NoADSLocalStoreInfo,
 * and store initialization calls NoADSLocalStoreInfo.Init. Constructing a second instance adds a
 * second set of handlers, so each event would run twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoADSEventHandler {
	
	/// <summary>
	/// Must run before the store raises the events it should catch, such as
	/// OnSoomlaStoreInitialized, or those events are missed.
	/// </summary>
	public NoADSEventHandler() 
	{
		// Market Events
		Soomla.Store.StoreEvents.OnMarketPurchase 			+= onMarketPurchase;
		Soomla.Store.StoreEvents.OnMarketRefund 			+= onMarketRefund;
		Soomla.Store.StoreEvents.OnItemPurchased 			+= onItemPurchased;
		Soomla.Store.StoreEvents.OnGoodEquipped 			+= onGoodEquipped; 
		Soomla.Store.StoreEvents.OnGoodUnEquipped 			+= onGoodUnequipped;
		Soomla.Store.StoreEvents.OnGoodUpgrade 				+= onGoodUpgrade;
		Soomla.Store.StoreEvents.OnBillingSupported 		+= onBillingSupported;
		Soomla.Store.StoreEvents.OnBillingNotSupported 		+= onBillingNotSupported;
		Soomla.Store.StoreEvents.OnMarketPurchaseStarted 	+= onMarketPurchaseStarted;
		Soomla.Store.StoreEvents.OnItemPurchaseStarted 		+= onItemPurchaseStarted;
		Soomla.Store.StoreEvents.OnUnexpectedErrorInStore 	+= onUnexpectedErrorInStore;
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged 	+= onCurrencyBalanceChanged;
		Soomla.Store.StoreEvents.OnGoodBalanceChanged 		+= onGoodBalanceChanged;
		Soomla.Store.StoreEvents.OnMarketPurchaseCancelled 	+= onMarketPurchaseCancelled;
		
		Soomla.Store.StoreEvents.OnRestoreTransactionsStarted  += onRestoreTransactionsStarted;
		Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		
		Soomla.Store.StoreEvents.OnSoomlaStoreInitialized  += onSoomlaStoreInitialized;
		Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished  += onMarketItemsRefreshFinished;
		
		Soomla.Store.StoreEvents.OnIabServiceStarted += onIabServiceStarted;
		Soomla.Store.StoreEvents.OnIabServiceStopped += onIabServiceStopped;
	}
	
	public void onMarketItemsRefreshFinished (List<Soomla.Store.MarketItem> item)
	{
		
	}
	public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string purchaseToken, string payload, string orderId)
	{
		Debug.Log ("onMarketPurchase");
	}
	
	public void onMarketRefund(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log ("onMarketRefund");
	}
	
	public void onItemPurchased(Soomla.Store.PurchasableVirtualItem pvi, string payload)
	{
		// pvi is not inspected, so every purchase reported here sets No_ADS. Saving right away
		// keeps the flag, and GUI_IAP's Update then hides its button.
		Config.Cfg.No_ADS = true;
		Config.SaveCfg ();
		Debug.Log ("onItemPurchased");
		Globals.ADSMarketStte = Globals.eADSMarketState.NO_ADS;
	}
	
	public void onGoodEquipped(Soomla.Store.EquippableVG good)
	{
		Debug.Log ("onGoodEquipped");
	}
	
	public void onGoodUnequipped(Soomla.Store.EquippableVG good)
	{
		Debug.Log ("onGoodUnequipped");
	}
	
	public void onGoodUpgrade(Soomla.Store.VirtualGood good, Soomla.Store.UpgradeVG currentUpgrade)
	{
		Debug.Log ("onGoodUpgrade");
	}
	
	public void onBillingSupported()
	{
		Debug.Log ("onBillingSupported");
	}
	
	public void onBillingNotSupported()
	{
		Debug.Log ("onBillingNotSupported");
	}
	
	public void onMarketPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log ("onMarketPurchaseStarted");
	}
	
	public void onItemPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log ("onItemPurchaseStarted");
	}
	
	public void onMarketPurchaseCancelled(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log ("onMarketPurchaseCancelled");
	}
	
	public void onUnexpectedErrorInStore(string message)
	{
		// Only the event name is logged, not the message argument.
		Debug.Log ("onUnexpectedErrorInStore");
	}
	
	public void onCurrencyBalanceChanged(Soomla.Store.VirtualCurrency virtualCurrency, int balance, int amountAdded)
	{
		Debug.Log ("onCurrencyBalanceChanged");
		// Balances are reread after both currency and good changes; GUI_IAP reads them to detect
		// an earlier purchase.
		NoADSLocalStoreInfo.UpdateBalances();
	}
	
	public void onGoodBalanceChanged(Soomla.Store.VirtualGood good, int balance, int amountAdded)
	{
		Debug.Log ("onGoodBalanceChanged");
		NoADSLocalStoreInfo.UpdateBalances();
	}
	public void onRestoreTransactionsStarted(){
		Debug.Log("onRestoreTransactionsStarted");
	}
	public void onRestoreTransactionsFinished(bool success){
		Debug.Log("onRestoreTransactionsFinished");
	}
	public void onSoomlaStoreInitialized()
	{	
		
		// Tied to this event so that local store info is read only after the store reports it is
		// initialized.
		NoADSLocalStoreInfo.Init();
		
	}
	
	public void onIabServiceStarted()
	{
		
	}
	
	public void onIabServiceStopped()
	{

	}
}
