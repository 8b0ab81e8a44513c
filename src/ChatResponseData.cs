/*
 * Models one chat message: its room, a join value, the sender's user and team, and a typed message
 * value. createFromJSON parses it with JsonUtility.
 */
using System;
using UnityEngine;

[Serializable]
public class ChatResponseData
{
    public string join;
    public string _id;
    public string room;
    /// <summary>
    /// The nested user, team and message objects start non-null, so a new message can be filled in
    /// field by field.
    /// </summary>
    public ChatUserData user = new ChatUserData();
    public ChatTeamData team = new ChatTeamData();
    public ChatMessageData message = new ChatMessageData();

    public static ChatResponseData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ChatResponseData>(json_string);
    }
}

[Serializable]
public class ChatUserData
{
    public string id;
    public string name;
    public string auth_token;
}

[Serializable]
public class ChatTeamData
{
    public string id;
    public string name;
}

[Serializable]
public class ChatMessageData
{
    public string type;
    public string value;
}
