using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameManager, art and sound: sprites by id, rarity or name, colours from hex text, and the
/// clips both scenes play. Art the lists do not hold comes back blank (a null sprite).
/// </summary>
public partial class GameManager
{
    /// <summary>
    /// Player portraits and busts; image_id 1 is the first.
    /// </summary>
    [Space(20)]
    public List<Sprite> player_images = new List<Sprite>();
    public List<Sprite> player_bust_images = new List<Sprite>();
    /// <summary>
    /// Rarity badges; rarity 1 is the first.
    /// </summary>
    public List<Sprite> rarity_images = new List<Sprite>();
    /// <summary>
    /// Named after their city in lower case ("delhi", "dubai", ...).
    /// </summary>
    public List<Sprite> city_logos = new List<Sprite>();
    /// <summary>
    /// Named after their card type.
    /// </summary>
    public List<Sprite> choke_card_icons = new List<Sprite>();
    /// <summary>
    /// In EA_ICONS order.
    /// </summary>
    public List<Sprite> ea_icons = new List<Sprite>();
    /// <summary>
    /// Persona icons in PLAYER_PERSONA order (PlayerData.getRpsIcon).
    /// </summary>
    public List<Sprite> player_class_images = new List<Sprite>();

    [Space(20)]
    public AudioClip background_sound_clip;
    public AudioClip match_background_sound_clip;
    public AudioClip victory_clip;
    public AudioClip ball_hit_sound_clip;
    public AudioClip catch_1;
    public AudioClip catch_2;
    public AudioClip catch_3;
    public AudioClip catch_4;
    public AudioClip sa_1;
    public AudioClip sa_2;
    public AudioClip chest_opening;
    public AudioClip chest_card;
    public List<AudioClip> four_audio_clips = new List<AudioClip>();
    public List<AudioClip> four_hindi_audio_clips = new List<AudioClip>();
    public List<AudioClip> six_audio_clips = new List<AudioClip>();
    public List<AudioClip> six_hindi_audio_clips = new List<AudioClip>();

    public Sprite getPlayerImage(int image_id)
    {
        return getSpriteAt(player_images, image_id - 1);
    }

    public Sprite getPlayerBustImage(int image_id)
    {
        return getSpriteAt(player_bust_images, image_id - 1);
    }

    public Sprite getRarityImage(int rarity)
    {
        return getSpriteAt(rarity_images, rarity - 1);
    }

    public Sprite getCityLogo(string city_name)
    {
        return getSpriteByName(city_logos, city_name);
    }

    public Sprite getChokeCardIcon(string type)
    {
        return getSpriteByName(choke_card_icons, type);
    }

    /// <summary>
    /// The special ability's icon, picked by a keyword of its type or title in this order; any
    /// other gets the Blitz icon (as the old player profile did).
    /// </summary>
    public Sprite getEaIcon(string type)
    {
        string lower_type = type.ToLower();
        if (lower_type.Contains("blitz"))
        {
            return getSpriteAt(ea_icons, (int)EA_ICONS.Blitz);
        }
        else if (lower_type.Contains("chase"))
        {
            return getSpriteAt(ea_icons, (int)EA_ICONS.Chase);
        }
        else if (lower_type.Contains("dasher"))
        {
            return getSpriteAt(ea_icons, (int)EA_ICONS.Duster);
        }
        else if (lower_type.Contains("finisher"))
        {
            return getSpriteAt(ea_icons, (int)EA_ICONS.Finisher);
        }
        else if (lower_type.Contains("gladiator"))
        {
            return getSpriteAt(ea_icons, (int)EA_ICONS.Gladiator);
        }
        else if (lower_type.Contains("left"))
        {
            return getSpriteAt(ea_icons, (int)EA_ICONS.Leftypie);
        }
        return getSpriteAt(ea_icons, (int)EA_ICONS.Blitz);
    }

    /// <summary>
    /// "RRGGBB" or "RRGGBBAA", with or without a leading '#'; without alpha the colour is opaque.
    /// For example "#A30D21FF" gives (163, 13, 33, 255) / 255.
    /// </summary>
    public Color hexToColor(string hex)
    {
        return AppHelper.hexToColor(hex);
    }

    public AudioClip returnFourAudioClip()
    {
        return getRandomClip(four_audio_clips);
    }

    public AudioClip returnFourHindiAudioClip()
    {
        return getRandomClip(four_hindi_audio_clips);
    }

    public AudioClip returnSixAudioClip()
    {
        return getRandomClip(six_audio_clips);
    }

    public AudioClip returnSixHindiAudioClip()
    {
        return getRandomClip(six_hindi_audio_clips);
    }

    private Sprite getSpriteAt(List<Sprite> sprites, int index)
    {
        if (index < 0 || index >= sprites.Count)
        {
            return null;
        }
        return sprites[index];
    }

    private Sprite getSpriteByName(List<Sprite> sprites, string sprite_name)
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite.name.ToLower() == sprite_name.ToLower())
            {
                return sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// One of the clips, picked at random (null when there is none).
    /// </summary>
    private AudioClip getRandomClip(List<AudioClip> clips)
    {
        if (clips.Count == 0)
        {
            return null;
        }
        return clips[Random.Range(0, clips.Count)];
    }
}
