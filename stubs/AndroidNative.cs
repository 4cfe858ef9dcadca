// Stand-in for the Android native plug-in (no phone here): notifications, permissions and the share
// intent. Each call prints a line; a permission is granted as soon as it is asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AN_Permission { WRITE_EXTERNAL_STORAGE }

public class AN_GrantPermissionsResult
{
    public AN_Permission[] permissions;
}

public class AndroidNotificationManager
{
    public static readonly AndroidNotificationManager Instance = new AndroidNotificationManager();

    public void HideAllNotifications() { Console.WriteLine("Notifications: hide all"); }
}

public class UM_NotificationController
{
    public static readonly UM_NotificationController Instance = new UM_NotificationController();
    int lastId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        Console.WriteLine("Notifications: scheduled \"" + title + ": " + message + "\" in " + seconds + " s");
        return ++lastId;
    }

    public void CancelAllLocalNotifications() { Console.WriteLine("Notifications: cancel all"); }
}

public class PermissionsManager
{
    static readonly HashSet<AN_Permission> granted = new HashSet<AN_Permission>();
    public static readonly PermissionsManager Instance = new PermissionsManager();
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    public static bool IsPermissionGranted(AN_Permission permission) { return granted.Contains(permission); }

    public void RequestPermissions(params AN_Permission[] permissions)
    {
        Console.WriteLine("Permissions: granted " + string.Join(", ", permissions));
        granted.UnionWith(permissions);
        ActionPermissionsRequestCompleted?.Invoke(new AN_GrantPermissionsResult { permissions = permissions });
    }

    internal static void Clear()
    {
        granted.Clear();
        ActionPermissionsRequestCompleted = null;
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Console.WriteLine("Share: " + caption + " " + message);
    }
}
