/// <summary>
/// Asks to skip one player achievement at a stated cost.
/// </summary>
public class WebSkipAchievementRequest
{
    public WebSkipAchievementRequest()
    {
    }

    public int PlayerAchievementId { get; set; }
    public int SkipCost { get; set; }
}
