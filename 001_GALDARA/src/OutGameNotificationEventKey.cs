/// <summary>
/// Out-of-game event key class adding nothing to CommonNotificationEventKey.
/// </summary>
public class OutGameNotificationEventKey : CommonNotificationEventKey
{
}
