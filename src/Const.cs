/// <summary>
/// Shared constants: the minion prefab names that Level0 pools, two sprite names, and LevelHelper's
/// points per level.
/// </summary>
public class Const
{
	public const string PREFAB_NAME_BASIC_MINION = "BasicMinion";
	public const string PREFAB_NAME_ROTATOR_MINION = "RotatorMinion";
	public const string PREFAB_NAME_SPECIAL_MINION = "SpecialMinion";

	public const string SPRITE_CLICK = "click";
	public const string SPRITE_ARROW_UP = "arrow_up";

	public const int POINTS_PER_LEVEL = 1000;
}
