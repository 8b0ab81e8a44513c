/*
 * Holds each side's bowling data as Newtonsoft JObjects, which start empty rather than null.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

[Serializable]
public class BowlingResponseData
{
    public JObject home_team = new JObject();
    public JObject away_team = new JObject();
}
