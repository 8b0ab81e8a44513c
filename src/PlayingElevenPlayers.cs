using System;
using System.Collections.Generic;

/// <summary>
/// Ids of the chosen eleven, batsmen and bowlers apart; both lists start empty so ids can be added
/// straight after construction.
/// </summary>
[Serializable]
public class PlayingElevenPlayers
{
    public List<string> batsmen = new List<string>();
    public List<string> bowlers = new List<string>();
}
