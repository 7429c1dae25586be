/// <summary>
/// The main menu screen, adding nothing to UIScreen.
/// </summary>
public class UIMainMenu : UIScreen
{
}
