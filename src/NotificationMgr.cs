/// <summary>
/// Keys of the user data carried by the game's notifications.
/// </summary>
public static class NotificationMgr
{
    // Gems given by the daily reward notification.
    public const string GEMS = "gems";
}
