/// <summary>
/// Records how the user responded to a notification: an open or a taken action, with its ID.
/// </summary>
public class OSNotificationAction {
   public enum ActionType {
      Opened,
      ActionTaken
   }
   public string actionID;
   public ActionType type;
}
