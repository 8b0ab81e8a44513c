using UnityEngine;

/// <summary>
/// Holds the id of the player a scoreboard slot shows, so the slot can be matched to a record.
/// </summary>
public class IdContainer : MonoBehaviour
{
    public string player_id;
}
