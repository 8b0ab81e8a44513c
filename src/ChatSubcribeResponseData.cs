/*
 * Parses a chat subscription reply from JSON; it carries only a status string.
 */
using System;
using UnityEngine;

[Serializable]
public class ChatSubcribeResponseData
{
    public string status;

    public static ChatSubcribeResponseData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ChatSubcribeResponseData>(json_string);
    }
}
