using System;

/// <summary>
/// Schedules and clears the game's local reminders on the device.
/// </summary>
public interface INotificationService
{
    void ScheduleLocalNotification(string id, DateTime fireDate, string title, string alertBody);

    void ClearLocalNotifications();

    void RemoveLocalNotification(string id);
}
