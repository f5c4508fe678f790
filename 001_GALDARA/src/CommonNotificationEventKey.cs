/// <summary>
/// Base of the per-scene event key sets; it holds no keys of its own yet.
/// </summary>
public class CommonNotificationEventKey
{
}
