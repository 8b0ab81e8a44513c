/*
 * Parses the response to a name change from JSON; it carries the updated Team.
 */
using System;

using UnityEngine;

[Serializable]
public class ChangeNameResponseData : _ResponseDataModel
{
    public Team team;


    public static ChangeNameResponseData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ChangeNameResponseData>(json_string);
    }
}
