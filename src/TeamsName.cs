/*
 * Holds the team name prefix and suffix lists from the catalogue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TeamsName : _ResponseDataModel
{
    public List<string> prefix;
    public List<string> suffix;
}
