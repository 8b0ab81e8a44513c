using System;
using System.Collections.Generic;

/// <summary>
/// The lineup the set order page saves: built from SetOrderData and sent as match_order_object.
/// </summary>
[Serializable]
public class SetLineupResponse
{
    public string team;
    public string type;
    public string toss;
    public int powerplay_over;
    public List<string> batting_players;
    public List<string> bowling_players;
}
