// Stand-in for the native share plug-in: there is no phone's share sheet, so Share logs what the
// sheet would get.
using UnityEngine;

public class NativeShare
{
    private string subject = string.Empty, title = string.Empty, text = string.Empty;

    public void SetSubject(string subject)
    {
        this.subject = subject;
    }

    public void SetTitle(string title)
    {
        this.title = title;
    }

    public void SetText(string text)
    {
        this.text = text;
    }

    public void Share()
    {
        Debug.Log("Share sheet: subject \"" + subject + "\", title \"" + title + "\", text \"" + text + "\"");
    }
}
