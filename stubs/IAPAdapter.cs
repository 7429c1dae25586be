// Stand-in for the app store's purchases, compiled into the game beside MyEventDispatcher. Nothing
// can be bought here: every request starts and then answers unpaid.
public class IAPAdapter
{
	public static MyEventDispatcher OnPurchaseComplete = new MyEventDispatcher();
	public static MyEventDispatcher OnPurchaseRequestStarted = new MyEventDispatcher();

	// True: the request was sent; its answer comes through OnPurchaseComplete.
	public static bool BuyRemoveAds()
	{
		Request();
		return true;
	}

	public static void RetreaveIAPs()
	{
		Request();
	}

	private static void Request()
	{
		OnPurchaseRequestStarted.Dispatch();
		OnPurchaseComplete.Dispatch(false);
	}
}
