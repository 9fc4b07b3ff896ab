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
		bomb = 2,
		earthquake = 4,
		free_catch = 8,
		freeze = 16,
		wacky_ball = 32
	}
}
