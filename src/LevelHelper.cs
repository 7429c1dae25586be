public class LevelHelper
{
	public static int GetLevel(int totalScore)
	{
		return totalScore / Const.POINTS_PER_LEVEL;
	}
	
	/// <summary>
	/// True when the last run's score took the total score into a new level.
	/// </summary>
	public static bool IsLevelUp
	{
		get
		{
			GameData data = DataManager.Data;
			return GetLevel(data.totalScore) > GetLevel(data.totalScore - data.lastScore);
		}
	}
}
