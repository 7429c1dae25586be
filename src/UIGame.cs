/// <summary>
/// In-game screen: a click on its power button dispatches powerModeChanged with true.
/// </summary>
public class UIGame : UIScreen
{
	public UIPauseScreen pauseScreen;
	public MyEventDispatcher powerModeChanged = new MyEventDispatcher();
	
	void OnPowerModeButtonClick()
	{
		powerModeChanged.Dispatch(true);
	}
}
