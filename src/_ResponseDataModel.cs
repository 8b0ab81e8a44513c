/*
 * Base for server responses. It holds a status, a message or error list, current user data, an
 * interstitial ad flag, an announcement popup and a forced match id, which is -1 by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class _ResponseDataModel
{
    public string status = null;
    public string message = null;
    public List<string> errors = null;
    public CurrentUserData current_user_data = null;
    public bool show_interstitial_ad = false;
    public AnnouncementPopupData announcement_popup_data = null;
    /// <summary>
    /// Returns message if it is set. Otherwise it joins errors with a space after each one, so
    /// ["a","b"] gives "a b ", and stores that result in message for later calls. Returns an empty
    /// string when both are null.
    /// </summary>
    public string getErrorMessage()
    {
        if (message != null)
        {
            return message;
        }
        else if (errors != null)
        {
            message = "";
            foreach(string error in errors)
            {
                message += error + " ";
            }
            return message;
        }
        return "";
    }

    public int forced_match_id = -1;

    public static _ResponseDataModel createFromJSON(string jsonstring)
    {
        return JsonUtility.FromJson<_ResponseDataModel>(jsonstring);
    }
}
