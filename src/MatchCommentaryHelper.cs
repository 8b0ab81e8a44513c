/*
 * Picks a commentary line for a ball by filtering a fixed static table on event type, runs scored
 * and boundary sector, then choosing one survivor at random with Unity's Random. Every entry in
 * the table is a RUN_EVENT for 4 or 6 runs, so any other event type or run count finds nothing and
 * yields "".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks a commentary line for a ball. Lines keep the #batsman, #bowler and #fielder tags, which
/// the play area fills in.
/// </summary>
public class MatchCommentaryHelper
{
    // field_segment is the boundary sector the ball goes to (-1 fits any sector).
    private static List<Commentary> commentaries = new List<Commentary>
    {
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, commentary = "#batsman finds the gap and the ball races away for four" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, commentary = "four! #bowler strays in line and #batsman puts it away" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, field_segment = 1, commentary = "cheeky reverse sweep from #batsman, four past third man" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, field_segment = 2, commentary = "lovely cover drive by #batsman, #fielder gives chase in vain" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, field_segment = 3, commentary = "#batsman drives on the up and beats #fielder at extra cover" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, field_segment = 5, commentary = "#batsman glances it fine and it runs away to the fine leg boundary" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 4, field_segment = 6, commentary = "#batsman hooks hard, #fielder at deep square leg can't stop it" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 6, commentary = "that's huge! #batsman sends #bowler into the stands" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 6, field_segment = 2, commentary = "#batsman slaps it over point for a maximum" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 6, field_segment = 3, commentary = "#batsman lofts #bowler straight over long on for six" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 6, field_segment = 4, commentary = "helicopter shot from #batsman, that's gone all the way" },
        new Commentary { commentary_type = "RUN_EVENT", runs = 6, field_segment = 5, commentary = "#batsman pulls it over deep midwicket for six" }
    };

    /// <summary>
    /// A random line of the event's type and runs for this sector, or "" when none fits.
    /// </summary>
    public static string getCommentaryBasedOnEvent(MatchEvent match_event, Match match, int sector, float aggression)
    {
        // Gathers every fitting line first so the random pick is spread evenly over all of them.
        List<Commentary> lines = new List<Commentary>();
        foreach (Commentary line in commentaries)
        {
            // Example: a four into sector 2 keeps the cover-drive line and any four whose
            // field_segment is -1, and drops the sector 1 reverse sweep.
            if (line.commentary_type == match_event.type && line.runs == match_event.runs_scored && (line.field_segment == -1 || line.field_segment == sector))
            {
                lines.Add(line);
            }
        }
        // The integer overload of Random.Range excludes its upper bound, so with three candidates
        // the index is 0, 1 or 2. The empty check comes first because indexing an empty list would
        // throw.
        return lines.Count == 0 ? "" : lines[Random.Range(0, lines.Count)].commentary;
    }
}
