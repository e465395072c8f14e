namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// The server's reply to a wager post; GamePlay only checks that the reply parses into one.
    /// </summary>
    public class Member
    {
    }
}
