/*
 * Holds the batting or bowling scorecard record that a card shows, along with that record's player
 * id.
 */
using UnityEngine;

public class BatsmanCardController : MonoBehaviour
{
    public string player_id;
    public MatchBattingRecord batsman_record;
    public MatchBowlingRecord bowler_record;

    /// <summary>
    /// A non-null bowler takes priority and batsman_record is left unchanged. With bowler null,
    /// batsman must be non-null, or reading its player_id throws.
    /// </summary>
    public void assignValues(MatchBattingRecord batsman = null, MatchBowlingRecord bowler = null)
    {
        if(bowler==null){
            this.player_id = batsman.player_id;
            this.batsman_record = batsman;
        }else{
            this.player_id = bowler.player_id;
            this.bowler_record = bowler;
        }
    }
}
