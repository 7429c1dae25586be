/// <summary>
/// Pause screen: ResumeGame puts the time scale back to 1 and unpauses the UI.
/// </summary>
public class UIPauseScreen : UIScreen
{
	public void ResumeGame()
	{
		GameManager.Instance.SetPause(false);
		GameManager.Instance.uiController.Unpause();
	}
}
