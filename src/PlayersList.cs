using System;
using System.Collections.Generic;

/// <summary>
/// Players of one kind (star or local) split into batsmen and bowlers.
/// </summary>
[Serializable]
public class PlayersList
{
    public List<PlayerData> batsmen;
    public List<PlayerData> bowlers;
}
