using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player as the server sends it: identity, role and styles, persona, ratings used by the match
/// engine, active and passive abilities, and training progress.
/// </summary>
[Serializable]
public class PlayerData
{
    public string id;
    public string name;
    public string nickname;
    /// <summary>
    /// "STAR" or "LOCAL".
    /// </summary>
    public string type;
    /// <summary>
    /// "BATSMAN", "BOWLER" and so on.
    /// </summary>
    public string classification;
    /// <summary>
    /// "LHB" or "RHB"; the engine upper-cases and compares it.
    /// </summary>
    public string batting_style;
    /// <summary>
    /// "Seam" or "Spin"; the engine upper-cases and compares it. Empty, not null, on a player made in
    /// code: the league play area reads it from a blank PlayerData when no squad player matches.
    /// </summary>
    public string bowling_style = "";
    /// <summary>
    /// Cached result of getBowlingStyleShortForm; set to null to have it worked out again.
    /// </summary>
    public string short_bowling_style;
    public int image_id;
    public int strength;
    public int age;
    public int salary;
    public int level;
    public int max_level_in_rank;
    public int star;
    public int current_star;
    public int rarity_level;
    public string rarity_title;
    public string team_name;
    public int current_training_progress;
    public int hitcoins_needed_per_training_point;
    public float finance_to_training_points_factor;
    public bool can_upgrade;
    public bool has_reached_max_potential;
    public bool maxed_out;
    public bool has_training_cards;
    public bool has_traits_cards;
    public PersonaData persona;
    public PlayerAbilitiesData player_abilities;
    public List<PlayerAbilityData> active_abilities;
    /// <summary>
    /// Traits; the match engine walks this list on every ball, so it starts empty rather than null.
    /// </summary>
    public List<TraitsData> passive_abilities = new List<TraitsData>();

    /// <summary>
    /// "LHB" when the batting style mentions left, otherwise "RHB", as MatchBattingRecord does.
    /// </summary>
    public string getBattingStyleShortForm()
    {
        if (this.batting_style.ToLower().Contains("left") || this.batting_style.ToUpper() == "LHB")
        {
            return "LHB";
        }
        return "RHB";
    }

    /// <summary>
    /// "SPIN" for any spin style, otherwise "SEAM"; kept in short_bowling_style until that is
    /// cleared.
    /// </summary>
    public string getBowlingStyleShortForm()
    {
        if (this.short_bowling_style == null)
        {
            this.short_bowling_style = this.bowling_style.ToUpper().Contains("SPIN") ? "SPIN" : "SEAM";
        }
        return this.short_bowling_style;
    }

    /// <summary>
    /// Badge colour of the persona, the colours the profile and order screens use; an unknown
    /// persona gets the Unpredictable colour, as on the profile page.
    /// </summary>
    public Color getRpsColor()
    {
        switch (getPersona())
        {
            case PLAYER_PERSONA.TECHNICAL:
                return GameManager.instance.hexToColor("#007FCF");
            case PLAYER_PERSONA.POWERFUL:
                return GameManager.instance.hexToColor("#A30D21FF");
            case PLAYER_PERSONA.BALANCED:
                return GameManager.instance.hexToColor("#00A551");
        }
        return GameManager.instance.hexToColor("F0D64A");
    }

    /// <summary>
    /// Persona icon from GameManager's player_class_images, which are in PLAYER_PERSONA order; blank
    /// (null) when the list does not hold it, like GameManager's other art.
    /// </summary>
    public Sprite getRpsIcon()
    {
        List<Sprite> icons = GameManager.instance.player_class_images;
        int index = (int)getPersona();
        return index < icons.Count ? icons[index] : null;
    }

    /// <summary>
    /// The persona by name, ignoring case; an unknown name counts as Unpredictable.
    /// </summary>
    private PLAYER_PERSONA getPersona()
    {
        switch (this.persona.name.ToUpper())
        {
            case "TECHNICAL":
                return PLAYER_PERSONA.TECHNICAL;
            case "POWERFUL":
                return PLAYER_PERSONA.POWERFUL;
            case "BALANCED":
                return PLAYER_PERSONA.BALANCED;
        }
        return PLAYER_PERSONA.UNPREDICTABLE;
    }

    public static PlayerData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<PlayerData>(json_string);
    }
}

/// <summary>
/// A player's persona; name is "Technical", "Powerful", "Balanced" or "Unpredictable".
/// </summary>
[Serializable]
public class PersonaData
{
    public string name;
}

/// <summary>
/// The ratings the local match engine reads and boosts ball by ball.
/// </summary>
[Serializable]
public class PlayerAbilitiesData
{
    public BattingAbilitiesData batting;
    public BowlingAbilitiesData bowling;
}

[Serializable]
public class BattingAbilitiesData
{
    public float attack_vs_fast_bowlers;
    public float attack_vs_spin_bowlers;
    public float defence_vs_fast_bowlers;
    public float defence_vs_spin_bowlers;
    public int running_between_wickets;
    /// <summary>
    /// Compared with the floored difference of current and required run rate in a chase.
    /// </summary>
    public int pressure_threshold;
    public int settling_down_start;
    public int confidence_start;
    public float confidence_rate_per_run;
    public float confidence_rate_per_boundary;
    public int confidence_max;
}

[Serializable]
public class BowlingAbilitiesData
{
    public float attack_vs_lhb;
    public float attack_vs_rhb;
    public float defence_vs_lhb;
    public float defence_vs_rhb;
    public int pressure_threshold;
}
