using System;
using System.Collections.Generic;

/// <summary>
/// Teams the quick match page may be matched against (matches/getTeamsToPlay); GameManager picks the
/// opponent from them at random.
/// </summary>
[Serializable]
public class QuickMatchTeamsData
{
    public List<QuickMatchTeam> teams;
}
