/*
 * Two text entries for one match day, listed in CityPageData.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchDayData : _ResponseDataModel
{
    public string entry_1;
    public string entry_2;
}
