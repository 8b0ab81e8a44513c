/*
 * Fills one player card or list strip from a PlayerData record and wires its button, with layouts
 * for a compact card, a full card and batting or bowling order strips. Each render method stores
 * the player's id in the shared field id, and the click closures read it later to report back
 * through onRowClickListener or onRowClickListenerPlayingEleven, so the caller must assign those
 * delegates before the card can be clicked. renderStarPlayer also reads the public flags
 * set_order_playing_eleven, is_locked_player, training_center, is_in_batting_order and is_squad,
 * so they must be set before it runs. Sprites come from GameManager.instance and from the three
 * sprite lists, which are read by fixed positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;

public class StarPlayerCardController : BaseController
{

    /// <summary>
    /// Player id from the last render call. Click handlers read it when they fire, not when they
    /// are bound, so a click reports the id of the latest render.
    /// </summary>
    public string id;

    /// <summary>
    /// Set only by renderStarPlayerMidCard, and passed along with the id to
    /// onRowClickListenerPlayingEleven on click.
    /// </summary>
    public bool in_playing_eleven;

    /// <summary>
    /// When true, renderStarPlayer replaces the card's earlier button handler with one that opens
    /// battle_card_ref, wires the Remove or Add button, and keeps the Selected marker hidden.
    /// </summary>
    public bool set_order_playing_eleven;

    /// <summary>
    /// When true, renderStarPlayer ends with a popup handler that overrides every other card
    /// handler, and it skips the star background and star bar.
    /// </summary>
    public bool is_locked_player;

    /// <summary>
    /// When true, the full card's portrait is replaced with the bust image after the normal player
    /// image has been set.
    /// </summary>
    public bool training_center;

    /// <summary>
    /// Makes renderStarPlayer show 100 as the ability of bowlers instead of their strength.
    /// </summary>
    public bool is_in_batting_order;

    /// <summary>
    /// Together with an unlocked batsman, shifts the portrait according to batting style at the end
    /// of renderStarPlayer.
    /// </summary>
    public bool is_squad;


    // match-ui-card reference

    public Transform battle_card_ref;


    // players images
    public List<Sprite> player_images;

    // players class images
    public List<Sprite> player_class_images;

    // players style images
    public List<Sprite> player_style_images;

    /// <summary>
    /// Receives the player id on clicks from the full card, its Remove and card buttons, and both
    /// order strips.
    /// </summary>
    public Action<string> onRowClickListener;

    /// <summary>
    /// Receives the id and the in_playing_eleven flag on compact-card clicks.
    /// </summary>
    public Action<string, bool> onRowClickListenerPlayingEleven;

    /// <summary>
    /// Fills the compact card in this order: the shadow for playing-eleven membership, the colour
    /// and class icon from the persona, then ability, name, rarity and portrait. The UIEffect on
    /// the rarity image is turned off and the portrait tint is reset to white, so values left by
    /// earlier use do not carry over.
    /// </summary>
    public void renderStarPlayerMidCard (PlayerData star_player, bool is_in_playing_eleven = false)
    {
        id = star_player.id;

        in_playing_eleven = is_in_playing_eleven;

        if (is_in_playing_eleven)
        {
            transform.Find("Shadow").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Shadow").gameObject.SetActive(false);
        }

        // Persona picks the player_class_images entry by fixed index (Technical 3, Powerful 1,
        // Balanced 2, Unpredictable 0), so that list needs at least four sprites. Any other
        // persona name hides the Type badge.
        if (star_player.persona.name == "Technical")
        {
            transform.Find("Details/Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");

            transform.Find("Details/Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
        }
        else if (star_player.persona.name == "Powerful")
        {
            transform.Find("Details/Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");

            transform.Find("Details/Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
        }
        else if (star_player.persona.name == "Balanced")
        {
            transform.Find("Details/Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");

            transform.Find("Details/Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
        }
        else if (star_player.persona.name == "Unpredictable")
        {
            transform.Find("Details/Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");

            transform.Find("Details/Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
        }
        else
        {
            transform.Find("Details/Type").gameObject.SetActive(false);
        }

        transform.Find("Details/Ability").GetComponent<Text>().text = "" + star_player.strength + "";

        // A null name is shown as an empty label.
        transform.Find("Details/Name").GetComponent<Text>().text = star_player.name ?? "";

        transform.Find("Rarity/Image").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(star_player.rarity_level);

        transform.Find("Rarity/Image").GetComponent<UIEffect>().enabled = false;

        transform.Find("ImageMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(star_player.image_id);

        transform.Find("ImageMask/PlayerImage").GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");

        // Clearing first keeps a single listener when the same card object is rendered again for
        // another player.
        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The closure reads the fields at click time, so it reports the id and flag from the
            // latest render.
            onRowClickListenerPlayingEleven(id,in_playing_eleven);
        });

    }

    /// <summary>
    /// Fills the full card and sets the card's own button. Each later block clears the listeners
    /// added before it, so is_locked_player wins over set_order_playing_eleven, which wins over the
    /// is_from_match choice. For example, a locked player rendered in order mode ends with only the
    /// popup handler. The card is then shown or hidden by active, and its style, persona, stars,
    /// name and ability are filled in.
    /// </summary>
    public void renderStarPlayer(PlayerData star_player, bool active = false, bool is_in_playing_eleven = false, bool is_from_match = false, bool is_batsman = false, bool is_match_ui_card = false, Transform battle_card = null)
    {
        id = star_player.id;

        transform.Find("Selected/Image").gameObject.SetActive(false);

        // Outside a match, a click toggles the portrait Animator between enabled and disabled and
        // then reports the id.
        if (!is_from_match)
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled)
                {
                    transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled = false;
                }
                else
                {
                    transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled = true;
                }
                onRowClickListener(id);
            }); 
        }
        else
        {
            // In a match, a plain card marks itself with SelectedForSwap. A match UI card fills
            // and opens the battle_card argument, which must be non-null, though it is only used
            // when clicked.
            if (!is_match_ui_card)
            {
                transform.GetComponent<Button>().onClick.RemoveAllListeners();
                transform.GetComponent<Button>().onClick.AddListener(() =>
                {
                    transform.Find("SelectedForSwap").gameObject.SetActive(true);

                }); 
            }
            else
            {
                if (is_match_ui_card == true)
                {
                    transform.GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        battle_card.GetComponent<BattleCardController>().renderBattleCard(star_player, true, false);

                        battle_card.gameObject.SetActive(true);

                    }); 
                }
            }
        }

        // In order-setting mode, clicking the card opens battle_card_ref for this player. The
        // second renderBattleCard argument is false here, because the flag is true inside this
        // branch.
        if (set_order_playing_eleven)
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                battle_card_ref.GetComponent<BattleCardController>().current_player = star_player;

                battle_card_ref.GetComponent<BattleCardController>().renderBattleCard(star_player, !set_order_playing_eleven, false);

                battle_card_ref.gameObject.SetActive(true);
            }); 

            // Players already in the eleven get a Remove button that toggles the animator and
            // reports the id. Other players get the parent's Add button, which opens the battle
            // card, and the card itself toggles and reports the id.
            if (is_in_playing_eleven)
            {
                transform.Find("Remove").GetComponent<Button>().onClick.RemoveAllListeners();

                transform.Find("Remove").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled)
                    {
                        transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled = false;
                    }
                    else
                    {
                        transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled = true;
                    }
                    
                    onRowClickListener(id);

                });
            }
            else
            {
                // Add is looked up on the parent, so the card must sit under a transform that has
                // an Add child.
                transform.parent.Find("Add").GetComponent<Button>().onClick.RemoveAllListeners();

                transform.parent.Find("Add").GetComponent<Button>().onClick.AddListener(() =>
                {
                    battle_card_ref.GetComponent<BattleCardController>().current_player = star_player;

                    battle_card_ref.GetComponent<BattleCardController>().renderBattleCard(star_player, !set_order_playing_eleven, false);

                    battle_card_ref.gameObject.SetActive(true);
                });

                transform.GetComponent<Button>().onClick.RemoveAllListeners();
                transform.GetComponent<Button>().onClick.AddListener(() =>
                {
                     if (transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled)
                    {
                        transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled = false;
                    }
                    else
                    {
                        transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Animator>().enabled = true;
                    }

                    onRowClickListener(id);

                });
            }
        }

        // Locked players override every card handler above with a player popup.
        if (is_locked_player)
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameManager.instance.openPlayerPopup(star_player, false, true);
            });
        }

        // transform.Find also reaches inactive children, so the fields below are filled even when
        // active is false.
        transform.gameObject.SetActive(active);

        transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(star_player.image_id);

        // Selected shows only for members of the eleven outside order-setting mode.
        transform.Find("Selected").gameObject.SetActive(is_in_playing_eleven && !set_order_playing_eleven);

        // Outside a match, the style icon and label follow the role: batting style for batsmen,
        // bowling style otherwise. In a match only the label is set, and it follows is_batsman
        // instead of the role, so both in-match branches below give the same result.
        if (star_player.classification == "BATSMAN")
        {
            if (!is_from_match)
            {
                transform.Find("Style").GetComponent<Image>().sprite = getStyleImage(star_player.batting_style);

                transform.Find("Style/Text").GetComponent<Text>().text = star_player.batting_style.ToUpper();
            }
            else
            {
                if (is_batsman)
                {
                    transform.Find("Style/Text").GetComponent<Text>().text = star_player.batting_style.ToUpper();
                }
                else
                {
                    transform.Find("Style/Text").GetComponent<Text>().text = star_player.bowling_style.ToUpper();
                }
            }
        }
        else
        {
            if (!is_from_match)
            {
                transform.Find("Style").GetComponent<Image>().sprite = getStyleImage(star_player.bowling_style);

                transform.Find("Style/Text").GetComponent<Text>().text = star_player.bowling_style.ToUpper();
            } 
            else
            {
               if (is_batsman)
                {
                    transform.Find("Style/Text").GetComponent<Text>().text = star_player.batting_style.ToUpper();
                }
                else
                {
                    transform.Find("Style/Text").GetComponent<Text>().text = star_player.bowling_style.ToUpper();
                }
            }
        }

        // The icon is resized to a fixed 30.4 by 30.4 on every render.
        transform.Find("Type/Icon").GetComponent<RectTransform>().sizeDelta = new Vector2(30.4f, 30.4f);

        if (star_player.persona.name == "Technical")
        {
            transform.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");

            transform.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
        }
        else if (star_player.persona.name == "Powerful")
        {
            transform.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");

            transform.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
        }
        else if (star_player.persona.name == "Balanced")
        {
            transform.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");

            transform.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
        }
        else if (star_player.persona.name == "Unpredictable")
        {
            transform.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");

            transform.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
        }
        else
        {
            transform.Find("Type").gameObject.SetActive(false);
        }

        // CardPanel is shown when either kind of card exists, and each child panel follows its own
        // flag.
        if (star_player.has_training_cards)
        {
            transform.Find("CardPanel").gameObject.SetActive(true);

            transform.Find("CardPanel/Training").gameObject.SetActive(true);
        }

        if (star_player.has_traits_cards)
        {
            transform.Find("CardPanel").gameObject.SetActive(true);

            transform.Find("CardPanel/Traits").gameObject.SetActive(true);
        }

        // STAR players get a star row. Others have every star child hidden.
        if (star_player.type == "STAR")
        {
            renderStars(transform.Find("InnerPanel/StarPanel"), star_player.current_star, star_player.star);
        }
        else
        {
            hideStars(transform.Find("InnerPanel/StarPanel"));
        }

        // The star background and bar are set only on an unlocked card that is outside a match and
        // not in the eleven. The background sprite is chosen by star, not by rarity_level.
        if ((!is_locked_player) && (!is_from_match) && (!is_in_playing_eleven))
        {

            transform.Find("InnerPanel/PlayerImageMask2/StarBg").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(star_player.star);
            renderPlayerStarBar(transform.Find("InnerPanel/StarBarMask/StarBar"), star_player.star);
        }

        // Match UI cards write to the masked name and ability fields and truncate names to 16
        // characters. Other cards use the plain fields and 12 characters.
        if (is_match_ui_card)
        {
            transform.Find("Mask/NameBackground/Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(star_player.name, 16).ToUpper();

            transform.Find("Mask/Ability").GetComponent<Text>().text = "" + star_player.strength + "";
        }
        else
        {
            transform.Find("Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(star_player.name, 12).ToUpper();
            
            // In batting-order mode, bowlers show a flat 100 instead of their strength.
            // Classification is lowercased here, so any casing of bowler matches.
            if (is_in_batting_order && star_player.classification.ToLower() == "bowler")
            {
                transform.Find("Ability").GetComponent<Text>().text = "" + 100 +"";
            }
            else
            {
                transform.Find("Ability").GetComponent<Text>().text = "" + star_player.strength + "";
            }
        }

        if (training_center)
        {
            transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(star_player.image_id);
        }

        // Squad batsmen who are not locked get their portrait moved: rhb to x -168, any other
        // style to x -112, both at y -302.8.
        if (star_player.classification == "BATSMAN" && is_squad && (!is_locked_player))
        {
            if (star_player.batting_style.ToLower() == "rhb")
            {
                transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<RectTransform>().anchoredPosition = new Vector2(-168, -302.8f);
            }
            else
            {
                transform.Find("InnerPanel/PlayerImageMask/PlayerImage").GetComponent<RectTransform>().anchoredPosition = new Vector2(-112, -302.8f);
            }
        }
    }

    /// <summary>
    /// Moves the star bar to a fixed position for star values 1 to 5. For example, 3 gives (2.2,
    /// 48.7). Any other value writes back the position it already had, so the bar stays where it
    /// was.
    /// </summary>
    public void renderPlayerStarBar (Transform star_bar, int star_value)
    {

        Vector3 star_bar_pos = star_bar.GetComponent<RectTransform>().anchoredPosition;

        if (star_value == 1)
        {
            star_bar_pos = new Vector3(3.8f, 104.1f, 0);
        }
        else if (star_value == 2)
        {
            star_bar_pos = new Vector3(3f, 71f, 0);
        }
        else if (star_value == 3)
        {
            star_bar_pos = new Vector3(2.2f, 48.7f, 0);
        }
        else if (star_value == 4)
        {
            star_bar_pos = new Vector3(0.9f, 23.7f, 0);
        }
        else if (star_value == 5)
        {
            star_bar_pos = new Vector3(0, 7.3f, 0);
        }

        star_bar.GetComponent<RectTransform>().anchoredPosition = star_bar_pos;

    }

    /// <summary>
    /// Fills a bowling-order row with the name, bowling style, bust image and strength, and a click
    /// handler that reports the id. renderOvers then shows the over markers.
    /// </summary>
    public void renderStarPlayerBowlingOrderStrip(PlayerData star_player, int number_of_overs)
    {
        id = star_player.id;

        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            onRowClickListener(id);
        });

        transform.Find("PlayerName").GetComponent<Text>().text = star_player.name;

        transform.Find("Type").GetComponent<Text>().text = star_player.bowling_style.ToUpper();

        transform.Find("Player/Image").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(star_player.image_id);

        transform.Find("Ability").GetComponent<Text>().text = star_player.strength.ToString();

        renderOvers(number_of_overs);

    }

    /// <summary>
    /// Shows the first number_of_overs ball images and hides the rest up to Ball4, so the strip
    /// needs children Ball1 to Ball4. For example, 2 shows Ball1 and Ball2 and hides Ball3 and
    /// Ball4, and 0 hides all four.
    /// </summary>
    public void renderOvers(int number_of_overs)
    {
        for (int i = 1; i <= number_of_overs; i++)
        {
            transform.Find(string.Format("Overs/Ball{0}/Image", i)).gameObject.SetActive(true);
        }

        for (int i = (number_of_overs + 1); i <= 4; i++)
        {
            transform.Find(string.Format("Overs/Ball{0}/Image", i)).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills a batting-order row the same way. Anyone whose classification is not exactly BATSMAN
    /// shows a flat 100 as ability.
    /// </summary>
    public void renderStarPlayerBattingOrderStrip(PlayerData star_player)
    {
        id = star_player.id;

        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            onRowClickListener(id);
        });

        transform.Find("PlayerName").GetComponent<Text>().text = star_player.name;

        transform.Find("Type").GetComponent<Text>().text = star_player.batting_style.ToUpper();

        transform.Find("Player/Image").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(star_player.image_id);

        if (star_player.classification == "BATSMAN")
        {
             transform.Find("Ability").GetComponent<Text>().text = star_player.strength.ToString();
        }
        else
        {
             transform.Find("Ability").GetComponent<Text>().text = ""+100+"";
        }
    }

    private void hideStars(Transform star_panel)
    {
        foreach (Transform child in star_panel)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void markSelected()
    {
        transform.Find("Selected").gameObject.SetActive(true);
    }

    public void markDeSelected()
    {
        transform.Find("Selected").gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a style to its icon by list position: lhb 0, rhb 1, fast 2, spin 3. Unknown styles fall
    /// back to the rhb icon. Lowercasing makes the match case-insensitive, and style must not be
    /// null.
    /// </summary>
    private Sprite getStyleImage(string style)
    {
        switch (style.ToLower())
        {
            case "lhb":
                return player_style_images[0];
            case "rhb":
                return player_style_images[1];
            case "spin":
                return player_style_images[3];
            case "fast":
                return player_style_images[2];
            default:
                return player_style_images[1];
        }
    }

    /// <summary>
    /// The foreach serves only as a counter over the children by position. An index below
    /// star_number is opaque white, an index below potential_star is translucent white, and the
    /// rest are hidden. For example, current 2 and potential 4 on five children gives two solid
    /// stars, two faded stars and one hidden.
    /// </summary>
    private void renderStars(Transform star_panel, int star_number, int potential_star)
    {
        int count = 0;
        foreach (Transform trans in star_panel)
        {
            if (count < star_number)
            {
                star_panel.GetChild(count).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
                star_panel.GetChild(count).gameObject.SetActive(true);
            }
            else if (count < potential_star)
            {
                star_panel.GetChild(count).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF65");

                star_panel.GetChild(count).gameObject.SetActive(true);
            }
            else
            {
                star_panel.GetChild(count).gameObject.SetActive(false);
            }

            count += 1;
        }
    }

    /// <summary>
    /// Picks a portrait from player_images by style: lhb 0, spin 1, rhb 2, fast 3, and anything
    /// else 1.
    /// </summary>
    private Sprite getPlayerImage(string style)
    {
        switch (style.ToLower())
        {
            case "lhb":
                return player_images[0];
            case "spin":
                return player_images[1];
            case "rhb":
                return player_images[2];
            case "fast":
                return player_images[3];
            default:
                return player_images[1];
        }
    }

}
