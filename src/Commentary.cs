/*
 * Describes one commentary line and the ball conditions it goes with, such as runs, field segment,
 * wicket type and last ball. Commentries wraps a list of them for JSON parsing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Commentary
{
    public int id;
    public int runs;
    public int field_segment = -1;
    public string aggression;
    public int fielding_event;
    public int result_runs;
    public string commentary_type;
    public string wicket_type;
    public int spell_check;
    public bool last_ball;
    public int required_runs;
    public bool under_twenty;
    public bool super_fielding;
    public bool is_lofty;
    public string commentary;
}

[Serializable]
public class Commentries
{
    public List<Commentary> commentaries;
}
