/*
 * Flat payload built by toSendData; batting_status is 1 when batting, otherwise 2.
 */
using System;

[Serializable]
public class SendMatchBattingRecordData
{
	public string player_id;

	public int runs_scored;

	public int balls_faced;

	public int fours_hit;

	public int sixes_hit;

	public int batting_status;
}
