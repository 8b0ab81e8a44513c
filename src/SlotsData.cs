/*
 * One training slot: id, title, time required and a finance cost that defaults to 1000.
 */
using UnityEngine;

[System.Serializable]
public class SlotsData : _ResponseDataModel
{
    public int id;
    public string title;
    public int time_required;
    public int required_finance = 1000;
}
