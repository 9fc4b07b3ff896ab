/// <summary>
/// Tells whether the account has Facebook linked and a password set, plus the linked Facebook id.
/// </summary>
public class WebPlayerFacebookStatus
{
    public WebPlayerFacebookStatus()
    {
    }

    public bool IsConnected { get; set; }
    public bool PasswordSet { get; set; }
    public string ConnectedFacebookId { get; set; }
}
