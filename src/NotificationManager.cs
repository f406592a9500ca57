/*
 * Manages three localized local notifications around app pauses. Start resolves the title and the
 * three bodies once and clears anything pending. Pausing schedules the three a week apart, and
 * resuming clears them. The service here is the one that only logs its calls.
 */
using UnityEngine;
using System;

public class NotificationManager : MonoBehaviour
{
    private const string NotificationTitleStringID = "NOTIFY_TITLE";
    private const string NotificationBody1StringID = "NOTIFY_BODY1";
    private const string NotificationBody2StringID = "NOTIFY_BODY2";
    private const string NotificationBody3StringID = "NOTIFY_BODY3";

    private const string NotificationId1 = "1";
    private const string NotificationId2 = "2";
    private const string NotificationId3 = "3";

    private INotificationService notificationService;

    private string title;
    private string body1;
    private string body2;
    private string body3;

	// Use this for initialization
	void Start ()
    {
        notificationService = new NotificationServiceEditor();

        // Strings are looked up only here, so a later language change does not reach the
        // notifications.
        title = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(NotificationTitleStringID);
        body1 = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(NotificationBody1StringID);
        body2 = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(NotificationBody2StringID);
        body3 = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(NotificationBody3StringID);

    ClearNotifications();
	}
	
    private void ClearNotifications()
    {
        notificationService.ClearLocalNotifications();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Today at 18:00 local time, moved a week ahead. Paused at any hour of day D, the
            // first fires at D+7 18:00, then D+14 and D+21.
            DateTime firstFireDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 18, 0, 0);
            firstFireDate = firstFireDate.AddDays(7);

            DateTime secondFireDate = firstFireDate.AddDays(7);
            DateTime thirdFireDate = secondFireDate.AddDays(7);

            notificationService.ScheduleLocalNotification(NotificationId1, firstFireDate, title, body1);
            notificationService.ScheduleLocalNotification(NotificationId2, secondFireDate, title, body2);
            notificationService.ScheduleLocalNotification(NotificationId3, thirdFireDate, title, body3);
        }
        else
        {
            // Resuming cancels them, so they fire only if the app is not reopened first.
            ClearNotifications();
        }
    }
}
