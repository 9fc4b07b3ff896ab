namespace Storm.Jacks.Common.Modifiers
{
	/// <summary>
	/// Modifier flags; a round or turn carries several of them as one mask (see ModifierHelper).
	/// </summary>
	[System.Flags]
	public enum ModifierType
	{
		none = 0,
		big_jacks = 1,
		freeze = 2,
		free_catch = 4,
		wacky_ball = 8,
		bomb = 16,
		earthquake = 32
	}
}
