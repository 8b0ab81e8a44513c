/*
 * Fills one player card or list strip from a PlayerData. Each render method writes into its own
 * set of child objects found by path, so it must run on a prefab that has those children. Every
 * render stores the player id and rebinds the root Button. The star mid card reports a click
 * through onRowClickListenerPlayingEleven along with the playing-eleven flag, and the others
 * report the id through onRowClickListener. The matching delegate must be assigned before the
 * first click, because the handlers call Invoke on it directly.
 */
using Coffee.UIExtensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
public class LocalPlayerCardController : BaseController {
    public string id;
    public bool in_playing_eleven;
    /// <summary>
    /// Indexed by getStyleImage as 0 lhb, 1 rhb, 2 seam and 3 spin, so at least four sprites are
    /// needed.
    /// </summary>
    public List<Sprite> player_style_images;//type of style image
    public List<Sprite> player_images;

    public Action<string> onRowClickListener;
    public Action<string,bool> onRowClickListenerPlayingEleven;

    /// <summary>
    /// Shows the shadow only for playing-eleven members, turns the player image black, hides the
    /// type label and enables the rarity effect.
    /// </summary>
    public void renderStarPlayerMidCard(PlayerData local_player,bool is_in_playing_eleven = false)
    {
        id = local_player.id;
        in_playing_eleven = is_in_playing_eleven;
        if (is_in_playing_eleven)
        {
            transform.Find("Shadow").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Shadow").gameObject.SetActive(false);
        }
        transform.Find("Details/Type").gameObject.SetActive(false);
        transform.Find("ImageMask/PlayerImage").GetComponent<UnityEngine.UI.Image>().color = GameManager.instance.hexToColor("#000000");
        transform.Find("Details/Ability").GetComponent<Text>().text = ("" + local_player.strength);
        transform.Find("Details/Name").GetComponent<Text>().text = local_player.name ?? "";
        transform.Find("Rarity/Image").GetComponent<UIEffect>().enabled = true;
        // Clearing first means rendering the same card again doesn't stack handlers that would
        // fire several callbacks per click.
        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The flag is read from the field when the click happens, so it reflects the most
            // recent render.
            onRowClickListenerPlayingEleven.Invoke(id, this.in_playing_eleven);
        });
    }

    /// <summary>
    /// active shows or hides the whole card, so a card rendered with the default false stays
    /// invisible until it is rendered again with true.
    /// </summary>
    public void renderLocalPlayer(PlayerData local_player, bool active = false,bool is_in_playing_eleven = false)
    {
        id = local_player.id;
        //Hide reamining sprites
        transform.Find("Selected/Image").gameObject.SetActive(false);

        transform.gameObject.SetActive(active);

        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
                    onRowClickListener.Invoke(id);
        });
        
        // Batsmen get GameManager image 4 and everyone else gets image 1. The style sprite further
        // down comes from this card's own list instead.
        if(local_player.classification == "BATSMAN")
        {
            transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(4);
        }else{
            transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(1);
        }
        transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().color = AppHelper.hexToColor("#000000B8");
        if (local_player.classification == "BATSMAN")
        {
            // The style text is shown exactly as stored, while getStyleImage lowercases it, so
            // "LHB" and "lhb" pick the same sprite.
            transform.Find("Style").GetComponent<Image>().sprite = this.getStyleImage(local_player.batting_style);
            transform.Find("Style/Text").GetComponent<Text>().text = local_player.batting_style;
        }
        else
        {
            transform.Find("Style").GetComponent<Image>().sprite = this.getStyleImage(local_player.bowling_style);
            transform.Find("Style/Text").GetComponent<Text>().text = local_player.bowling_style;
        }

        // Selected/Image was hidden at the top and stays hidden even when Selected is switched on
        // here.
        transform.Find("Selected").gameObject.SetActive(is_in_playing_eleven);

        transform.Find("Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(local_player.name, 12);
        transform.Find("Ability").GetComponent<Text>().text = ("" + local_player.strength);
    }

    /// <summary>
    /// Bowling-order strip. bowling_style must be non-null because ToUpper is called on it.
    /// </summary>
    public void renderLocalPlayerBowlingOrderStrip(PlayerData local_player,int number_of_overs)
    {
        id = local_player.id;

        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            onRowClickListener.Invoke(id);
        });
       
        transform.Find("PlayerName").GetComponent<Text>().text =local_player.name;
        transform.Find("Type").GetComponent<Text>().text = local_player.bowling_style.ToUpper();
        transform.Find("Ability").GetComponent<Text>().text = local_player.strength.ToString();
        renderOvers(number_of_overs);
    }
    /// <summary>
    /// Turns on Ball1 to Ball{n} and turns off the rest up to Ball4. For example, 2 overs shows
    /// Ball1–2 and hides Ball3–4, and 0 hides all four. number_of_overs is expected to be between 0
    /// and 4.
    /// </summary>
    public void renderOvers(int number_of_overs){
        for (int k = 1; k <= number_of_overs; k++)
        {
            transform.Find(string.Format("Overs/Ball{0}/Image", k)).gameObject.SetActive(true);
        }
        for (int k = number_of_overs + 1; k <= 4; k++)
        {
            transform.Find(string.Format("Overs/Ball{0}/Image", k)).gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Batting-order strip, with no overs row. batting_style must be non-null because ToUpper is
    /// called on it.
    /// </summary>
    public void renderLocalPlayerBattingOrderStrip(PlayerData local_player)
    {
        id = local_player.id;

        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            onRowClickListener.Invoke(id);
        });
        transform.Find("PlayerName").GetComponent<Text>().text = local_player.name;
        transform.Find("Type").GetComponent<Text>().text = local_player.batting_style.ToUpper();
        transform.Find("Ability").GetComponent<Text>().text = local_player.strength.ToString();
    }

    /// <summary>
    /// Changes only the Selected object and leaves in_playing_eleven as it was.
    /// </summary>
    public void markSelected()
    {
        transform.Find("Selected").gameObject.SetActive(true);
    }

    public void markDeSelected()
    {
        transform.Find("Selected").gameObject.SetActive(false);
    }

    /// <summary>
    /// Lowercases the style and maps it to a sprite index. An unknown style falls back to the rhb
    /// sprite, and a null style throws on ToLower.
    /// </summary>
    Sprite getStyleImage(string style)
    {
        switch (style.ToLower())
        {
            case "lhb":
                return player_style_images[0];
            case "rhb":
                return player_style_images[1];
            case "spin":
                return player_style_images[3];
            case "seam":
                return player_style_images[2];
            default:
                return player_style_images[1];
        }
    }
    Sprite getPlayerImage(string style)
    {
        switch (style.ToLower())
        {
            case "lhb":
                return player_images[2];
            case "spin":
                return player_images[3];
            case "rhb":
                return player_images[2];
            case "seam":
                return player_images[3];
            default:
                return player_images[1];
        }
    }
}
