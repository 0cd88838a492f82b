/// <summary>
/// Bundles a user's action with the notification it was taken on.
/// </summary>
public class OSNotificationOpenedResult {
   public OSNotificationAction action;
   public OSNotification notification;
}
