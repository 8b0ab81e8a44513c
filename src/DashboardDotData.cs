/*
 * Parses a list of dashboard dots; each dot is a type string with an integer status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DashboardDotData : _ResponseDataModel
{
    public List<DotData> dot_data;
    public static DashboardDotData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<DashboardDotData>(json_string);
    }
}

[Serializable]
public class DotData : _ResponseDataModel
{
    public string type;
    public int status;
}
