// Stand-in for the NativeShare plug-in: sharing a screenshot writes the text and the file on the
// host's log ("share: <text> <path>"), or an error line when the file does not exist.
using System.IO;
using StandIn;

public class NativeShare
{
    static readonly NativeShare s_instance = new NativeShare();

    public static NativeShare Instance { get { return s_instance; } }

    public void ShareScreenshotWithText(string text, string screenshotPath)
    {
        if (!File.Exists(screenshotPath)) { UnityEngine.Debug.LogError("NativeShare: no file at " + screenshotPath); return; }
        Log.Write("share", text + " " + screenshotPath);
    }
}
