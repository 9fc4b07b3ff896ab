namespace Storm.Jacks.Common.Entities.Game
{
	/// <summary>
	/// How a game was started.
	/// </summary>
	public enum GameCreateMethod
	{
		USERNAME,
		RANDOM,
		REMATCH,
		FACEBOOK
	}
}
