using System;
using UnityEngine;

/// <summary>
/// Sign-up or login reply with the auth token.
/// </summary>
[Serializable]
public class UserLoginData : _ResponseDataModel
{
    public string token;
    public bool is_registered_user;

    public static UserLoginData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<UserLoginData>(json_string);
    }
}
