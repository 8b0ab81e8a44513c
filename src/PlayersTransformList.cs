using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player card objects of the playing eleven screen, batsmen and bowlers apart.
/// </summary>
[Serializable]
public class PlayersTransformList
{
    public List<Transform> batsmen;
    public List<Transform> bowlers;
}
