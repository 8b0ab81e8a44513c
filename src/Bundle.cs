using System.Collections.Generic;

/// <summary>
/// Key/value arguments one page hands the next (see BaseController.setBundle). Each value type has
/// its own keys; a getter gives its default when the key was never set.
/// </summary>
public class Bundle
{
    private Dictionary<string, int> int_vals = new Dictionary<string, int>();
    private Dictionary<string, string> string_vals = new Dictionary<string, string>();
    private Dictionary<string, bool> bool_vals = new Dictionary<string, bool>();
    private Dictionary<string, List<PlayerData>> player_list_vals = new Dictionary<string, List<PlayerData>>();
    private Dictionary<string, CampaignData> campaign_data_vals = new Dictionary<string, CampaignData>();

    public void setInt(string key, int value)
    {
        int_vals[key] = value;
    }

    public int getInt(string key, int default_value = 0)
    {
        int value;
        return int_vals.TryGetValue(key, out value) ? value : default_value;
    }

    public void setString(string key, string value)
    {
        string_vals[key] = value;
    }

    public string getString(string key, string default_value = null)
    {
        string value;
        return string_vals.TryGetValue(key, out value) ? value : default_value;
    }

    public void setBool(string key, bool value)
    {
        bool_vals[key] = value;
    }

    public bool getBool(string key, bool default_value = false)
    {
        bool value;
        return bool_vals.TryGetValue(key, out value) ? value : default_value;
    }

    /// <summary>
    /// Keeps the list itself, not a copy.
    /// </summary>
    public void setPlayerList(string key, List<PlayerData> value)
    {
        player_list_vals[key] = value;
    }

    public void setCampaignData(string key, CampaignData value)
    {
        campaign_data_vals[key] = value;
    }
}
