/*
 * A city id and name as they arrive inside response data.
 */
using System;
using UnityEngine;

[Serializable]
public class City : _ResponseDataModel
{
    public int id;
    public string name;
}
