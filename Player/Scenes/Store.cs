/*
 * Builds the no-ads scene: back and disable buttons, two decorated texts, a window object holding
 * both NoADSWindow and NoADS, and an IAP object with GUI_IAP.
 */
using UnityEngine;

static partial class Scenes
{
	public static void scNoAdvertisement()
	{
		Build.Common();
		Build.Btn("btnBack", -500f, -330f, text: "Back");
		Build.Btn("btnDisableADS", -12f, -90f, text: "Disable ADS");
		Build.Decor("txtGoAhead", 0f, 115f);
		Build.Decor("txtWantToEnjoy", 0f, 186f);
		GameObject window = Build.Obj("NoADSWindow");
		window.AddComponent<NoADSWindow>();
		window.AddComponent<NoADS>();
		Build.Obj("IAP").AddComponent<GUI_IAP>();
	}
}
