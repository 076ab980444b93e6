/// <summary>
/// The store's status text that GUI_IAP shows.
/// </summary>
public class IAPHandler
{
	public static string errorMsg;
}
