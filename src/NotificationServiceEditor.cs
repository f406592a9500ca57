using System;

/// <summary>
/// Editor implementation of the LocalNotificationService (prints all calls to the console)
/// </summary>
public class NotificationServiceEditor : INotificationService
{
    /// <summary>
    /// Logs the request and schedules nothing.
    /// </summary>
    public void ScheduleLocalNotification(string id, DateTime fireDate, string title, string alertBody)
    {
        UnityEngine.Debug.Log("ScheduleLocalNotification, id: " + id + ", fireDate: " + fireDate + ", title: " + title + ", alertBody: " + alertBody);
    }

    /// <summary>
    /// Logs only; nothing is cleared.
    /// </summary>
    public void ClearLocalNotifications()
    {
        UnityEngine.Debug.Log("ClearLocalNotifications");
    }

    /// <summary>
    /// Logs only; nothing is removed.
    /// </summary>
    public void RemoveLocalNotification(string id)
    {
        UnityEngine.Debug.Log("RemoveLocalNotification, id: " + id);
    }
}
