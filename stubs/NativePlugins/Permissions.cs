// Stand-in for the phone OS's SDK level and runtime permissions, as the native plug-in kit exposes them.
using System;
using System.Collections.Generic;

public static class AndroidNativeUtility
{
    /// <summary>The OS API level; settable by the host and tests.</summary>
    public static int SDKLevel { get; set; } = 23;
}

public enum AN_Permission { READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE }

/// <summary>What a permission request ended with: each asked permission and whether it is granted.</summary>
public class AN_GrantPermissionsResult
{
    public AN_GrantPermissionsResult(Dictionary<AN_Permission, bool> granted) { Granted = granted; }
    public Dictionary<AN_Permission, bool> Granted { get; }
}

public class PermissionsManager
{
    /// <summary>Permissions the player has granted; settable by the host and tests.</summary>
    public static readonly HashSet<AN_Permission> GrantedPermissions = new HashSet<AN_Permission>();
    /// <summary>Permissions the player has refused, for which the OS says to explain before asking again; settable by the host and tests.</summary>
    public static readonly HashSet<AN_Permission> ShowRationaleFor = new HashSet<AN_Permission>();

    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted = delegate { };

    public static bool IsPermissionGranted(AN_Permission permission) => GrantedPermissions.Contains(permission);

    public static bool ShouldShowRequestPermission(AN_Permission permission) => ShowRationaleFor.Contains(permission);

    /// <summary>
    /// The OS asks the player in a system dialog: yes grants what is asked, no refuses it and makes the
    /// OS ask for an explanation next time. The result event then reports each asked permission.
    /// </summary>
    public void RequestPermissions(params AN_Permission[] permissions)
    {
        var dialog = AndroidDialog.Create("Permission", "Allow " + string.Join(", ", permissions) + "?", "Allow", "Deny");
        dialog.ActionComplete += answer =>
        {
            bool yes = answer == AndroidDialogResult.YES;
            var granted = new Dictionary<AN_Permission, bool>();
            foreach (var p in permissions)
            {
                if (yes) { GrantedPermissions.Add(p); ShowRationaleFor.Remove(p); }
                else ShowRationaleFor.Add(p);
                granted[p] = yes;
            }
            ActionPermissionsRequestCompleted(new AN_GrantPermissionsResult(granted));
        };
    }
}
