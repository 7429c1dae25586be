/// <summary>
/// A scene part that reads the saved data when the game starts.
/// </summary>
public interface ILoadable
{
	void Load();
}
