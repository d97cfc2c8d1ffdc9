// Stand-in for the native dialog plug-in's DialogManager: a dialog's title, text and buttons are
// written on the host's log ("dialog: <title> | <message> [OK] [Cancel]") and it stays open until the
// host answers it with Answer(ok) (its typed "dialog ok|cancel"). A submit dialog has one button (the
// close label) and its callback gets true on either answer; a select dialog's buttons are the decide
// and cancel labels and its callback gets the answer. Dialogs opened on top of others are answered first.
using System;
using System.Collections.Generic;
using StandIn;

public class DialogManager
{
    sealed class Dialog
    {
        public string text;
        public bool select;
        public string[] buttons;
        public Action<bool> callback;
    }

    static DialogManager s_instance;

    readonly List<Dialog> m_open = new List<Dialog>();
    string m_decide = "Yes", m_cancel = "No", m_close = "Close";

    public static DialogManager Instance { get { return s_instance ?? (s_instance = new DialogManager()); } }

    /// <summary>True while a dialog waits for an answer.</summary>
    public bool isOpen { get { return m_open.Count > 0; } }

    public void SetLabel(string decide, string cancel, string close)
    {
        m_decide = decide;
        m_cancel = cancel;
        m_close = close;
    }

    public void ShowSubmitDialog(string message, Action<bool> callback) { Open(null, message, false, callback); }
    public void ShowSubmitDialog(string title, string message, Action<bool> callback) { Open(title, message, false, callback); }
    public void ShowSelectDialog(string message, Action<bool> callback) { Open(null, message, true, callback); }

    void Open(string title, string message, bool select, Action<bool> callback)
    {
        Dialog d = new Dialog { select = select, callback = callback };
        d.buttons = select ? new[] { m_decide, m_cancel } : new[] { m_close };
        d.text = (string.IsNullOrEmpty(title) ? "" : title + " | ") + message;
        foreach (string b in d.buttons) d.text += " [" + b + "]";
        m_open.Add(d);
        Log.Write("dialog", d.text);
    }

    /// <summary>Presses a button of the dialog on top (OK or Cancel), closes it and calls its callback.</summary>
    public void Answer(bool ok)
    {
        if (!isOpen) return;
        Dialog d = m_open[m_open.Count - 1];
        m_open.RemoveAt(m_open.Count - 1);
        bool result = ok || !d.select;
        Log.Write("dialog", (d.select ? d.buttons[ok ? 0 : 1] : d.buttons[0]) + " pressed");
        try
        {
            if (d.callback != null) d.callback(result);
        }
        catch (Exception e)
        {
            Engine.LogException(e);
        }
    }
}
