namespace Storm.Jacks.Common.Entities.Achievements
{
	/// <summary>
	/// The level a game is played in, in the order of the level scenes in Constants.SceneIdentifier
	/// (PIRATE = TORTUGA, VEGAS = LUCKY_JACKS, MILITARY = BARRACKS, GOLD_RUSH, COFFEE_TABLE = FAMILY_ROOM).
	/// </summary>
	public enum LevelEnum
	{
		PIRATE,
		VEGAS,
		MILITARY,
		GOLD_RUSH,
		COFFEE_TABLE
	}
}
