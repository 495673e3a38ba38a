// Stand-in for the phone OS's yes/no dialog, answered by the host or tests.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog
{
    /// <summary>The dialog open on screen, or null.</summary>
    public static AndroidDialog Current { get; private set; }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public string YesText { get; private set; }
    public string NoText { get; private set; }

    public event Action<AndroidDialogResult> ActionComplete = delegate { };

    /// <summary>Opens a dialog (it becomes Current, replacing any open one) and logs it.</summary>
    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        var dialog = new AndroidDialog { Title = title, Message = message, YesText = yes, NoText = no };
        Current = dialog;
        Debug.Log("[Dialog] " + title + ": " + message + " [" + yes + " / " + no + "]");
        return dialog;
    }

    /// <summary>The user's answer: closes the dialog and raises ActionComplete. False if it is not the open dialog.</summary>
    public bool Answer(AndroidDialogResult result)
    {
        if (Current != this) return false;
        Current = null;
        ActionComplete(result);
        return true;
    }
}
