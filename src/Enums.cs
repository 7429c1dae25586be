/// <summary>
/// Enumerations shared across the game. Some values are stored or made by number: GameData keeps
/// soundMode as an int from eSoundMode, and Level0 and GameData.Defaults produce tip types by
/// counting. Reordering these members therefore changes saved data and which tip gets which type.
/// </summary>
public enum eTouchType
{
	USER_CLICK = 0,
	USER_SWIPE_LEFT = 1,
	USER_SWIPE_RIGHT = 2,
	USER_SWIPE_UP = 3,
	USER_SWIPE_DOWN = 4,
	USER_DOUBLE_CLICK,
	USER_INVALID,
	POWER_MODE_CLICK
}

// The minion tips are numbered 1 to 3, as TipsController steps through them.
public enum eTipType
{
	INVALID = -1,
	MOVEMENT = 0,
	BASIC_ENEMY = 1,
	ROTATE_ENEMY = 2,
	SPECIAL_ENEMY = 3
}

public enum eGameState
{
	NONE,
	MENU,
	IN_GAME,
	END_SCREEN
}

public enum eUIScreenType
{
	MAIN,
	STORE,
	PAUSE,
	IN_GAME,
	ENDGAME
}

public enum eSoundMode
{
	NO_SOUND,
	FX_ONLY,
	ALL
}

public enum eApplicationType
{
	INSTAGRAM,
	EMAIL,
	CLIPBOARD,
	FACEBOOK,
	TWITTER
}

public enum eSkinAbility
{
	NONE,
	WIDE_ATTACK_RANGE,
	SUPER_DASH,
	LIFE_2X,
	EASY_BOSSES,
	SLOWMO_RED,
	SLOWMO_ROTATE,
	DOUBLE_KILL,
	TRIPLE_KILL,
	POWER_PUSH,
	DASH_EXTRA_POINTS,
	FASTER_POWER_MODE
}
