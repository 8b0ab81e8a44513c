/*
 * Maps FTUE step ranks 1 to 8 to AnalyticsController event names, building the map in the
 * constructor. HandPointerData configures a hand pointer overlay with panels, a highlight colour,
 * an anchor position, a scale and a click callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FtueStepsData : _DataModel
{
    public Dictionary<int, string> rank_and_type_mapping;

    /// <summary>
    /// The map is filled only here, because JsonUtility does not serialise Dictionary fields. Each
    /// key from 1 to 8 is added once, so Add never meets a duplicate.
    /// </summary>
    public FtueStepsData()
    {
        rank_and_type_mapping = new Dictionary<int, string>();
        rank_and_type_mapping.Add(1, AnalyticsController.FTUE_FIRST_DASHBOARD);
        rank_and_type_mapping.Add(2, AnalyticsController.FTUE_FIRST_SCOUT);
        rank_and_type_mapping.Add(3, AnalyticsController.FTUE_FIRST_PLAYER_PAGE);
        rank_and_type_mapping.Add(4, AnalyticsController.FTUE_FIRST_MATCH);
        rank_and_type_mapping.Add(5, AnalyticsController.FTUE_SECOND_MATCH);
        rank_and_type_mapping.Add(6, AnalyticsController.FTUE_SECOND_SCOUT);
        rank_and_type_mapping.Add(7, AnalyticsController.FTUE_SECOND_PLAYER_PAGE);
        rank_and_type_mapping.Add(8, AnalyticsController.FTUE_CREATE_TEAM);
    }
}




[Serializable]
public class HandPointerData
{
    public string type = "default";
    public UnityEngine.GameObject pointer_panel;
    public UnityEngine.GameObject second_action_panel;
    public bool forced_hand_pointer = true;
    public bool is_training_pointer = false;
    public bool is_slider = false;
    public bool is_ftue = false;
    public string highlight_color = "#00000093";
    public string position = "BOTTOM-LEFT";
    public bool use_default_scale = true;
    public UnityEngine.Vector3 local_scale = new Vector3(1f, 1f, 1f);
    public bool do_not_instantiate_panel = false;
    /// <summary>
    /// Action fields are not serialised, so this callback has to be set in code.
    /// </summary>
    public Action onClickListener;
}
