/// <summary>
/// Completed-achievement cell that adds nothing to the base label display.
/// </summary>
public class CellAchievementCompleted : CellAchievement
{}
