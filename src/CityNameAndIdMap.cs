/*
 * Holds city names and city ids as two separate lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CityNameAndIdMap : _ResponseDataModel 
{
    public List<string> names;
    public List<int> ids;
}
