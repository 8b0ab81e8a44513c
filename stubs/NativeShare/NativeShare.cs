// Plain stand-in for the device share plug-in's component (NativeShare): no share sheet opens and no
// screenshot is taken; the last share asked for is kept in last_subject and last_text.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public string last_subject;
    public string last_text;

    /// Opens the device's share sheet with a screenshot and the text; here it only records them.
    public void shareScreenshot(string subject, string text)
    {
        last_subject = subject;
        last_text = text;
    }
}
