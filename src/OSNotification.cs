/*
 * Plain data holders for a received push notification. OSNotification carries delivery state, such
 * as focus, whether it was shown and its display type, and wraps an OSNotificationPayload holding
 * the message text, extra data, buttons and display fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class OSNotificationPayload {
   public string notificationID;
   public string sound;
   public string title;
   public string body;
   public string subtitle;
   public string launchURL;
   public Dictionary<string, object> additionalData;
   public Dictionary<string, object> actionButtons;
   public bool contentAvailable;
   public int badge;

   /// <summary>
   /// Starts at 1 unless the sender sets another value.
   /// </summary>
   public int lockScreenVisibility = 1;
   public string smallIcon;
   public string largeIcon;
   public string bigPicture;
   public string smallIconAccentColor;
   public string ledColor;
   public string groupKey;
   public string groupMessage;
   public string fromProjectNumber;
}
public class OSNotification {
   public bool isAppInFocus;
   public bool shown;
   public bool silentNotification;

   public int androidNotificationId;
   public DisplayType displayType;
   public OSNotificationPayload payload;

   public enum DisplayType {
      Notification,
      InAppAlert,
      None
   }
}
