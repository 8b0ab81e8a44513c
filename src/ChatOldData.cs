/*
 * Parses a JSON object whose messages list holds earlier chat messages in ChatResponseData form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChatOldData
{
    public List<ChatResponseData> messages;

    public static ChatOldData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ChatOldData>(json_string);
    }
}
