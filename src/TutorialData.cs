using System;
using UnityEngine;

/// <summary>
/// A character tutorial step: who speaks (type "natasha", "manager" or "player"), the message,
/// where the box sits, the panel to highlight and what a tap does. Set in code, not parsed.
/// </summary>
[Serializable]
public class TutorialData
{
    public string type;
    public string message;
    /// <summary>
    /// "top", "center" or "bottom", compared ignoring case.
    /// </summary>
    public string position = "center";
    /// <summary>
    /// Colour of the dimming layer as RGBA hex text, the same default as HandPointerData.
    /// </summary>
    public string highlight_color = "#00000093";
    /// <summary>
    /// Copied over the dimming layer when set.
    /// </summary>
    public Transform highlight_panel;
    /// <summary>
    /// Portrait and name shown when type is "player".
    /// </summary>
    public int image_id;
    public string player_name;
    public Action onClickListener;
}
