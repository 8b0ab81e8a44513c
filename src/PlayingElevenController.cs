/*
 * Builds the line-up screen by sorting star and local players into the current eleven and star
 * substitutes, matching their ids against the given PlayingElevenPlayers lists. It fills fixed
 * slot panels and a growable substitute list, and wires the tabs and Next button. Tapping cards
 * runs selectDeselect, which keeps the selected id, the id-to-panel map and the eleven list in
 * step while swapping players between slots. Tab and Next callbacks get a PlayingElevenPlayers
 * rebuilt from the current eleven at click time. When opponent_players_data has entries, the
 * opponent line-up is drawn with cards whose row taps do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayingElevenController : BaseController
{
    List<PlayerData> substitute_players;
    /// <summary>
    /// Id of the highlighted card, or an empty string when nothing is selected.
    /// </summary>
    string selected_player = "";
    PlayingElevenPlayers playing_eleven_list;
    PlayersTransformList players_card_list;
    List<PlayerData> playing_eleven_players; 
    /// <summary>
    /// Maps each shown player's id to the panel currently displaying it. Swaps exchange entries, so
    /// the map follows players rather than slots.
    /// </summary>
    Dictionary<string,Transform> player_transform_map;

    /// <summary>
    /// Indexed by persona in renderSelectedPlayer (0 Unpredictable, 1 Powerful, 2 Balanced, 3
    /// Technical), so at least four sprites are needed.
    /// </summary>
    public List<Sprite> player_class_images;

    /// <summary>
    /// Lets selectDeselect turn selected_player back into PlayerData, so it must hold every id that
    /// can be selected.
    /// </summary>
    Dictionary<string,PlayerData> players_data_map;
    public List<PlayerData> opponent_players_data;

    public Transform tabs;
    public Transform footer;

    public Action<PlayingElevenPlayers> onClickListenerOfDoneButton;
    public Action<PlayingElevenPlayers, int> onClickListenerOfTabSwitchButton;

    /// <summary>
    /// While set, the first slot is not clicked automatically and a guided hand-pointer sequence
    /// runs after the substitute list is drawn.
    /// </summary>
    public bool is_ftue;

    public void renderPlayingEleven(PlayersList star_players, PlayersList local_players, Dictionary<string, PlayerData> players_map, PlayingElevenPlayers playing_eleven)
    {
        firebaseSetScreen("playing_eleven","SET_ORDER");
        transform.gameObject.SetActive(true);
        playing_eleven_list = playing_eleven;
        players_data_map = players_map;
        // A selection from an earlier render is dropped with its highlight.
        if(selected_player != "")
        {
            // This uses the map from the previous render, so it must run before the map is
            // replaced below.
            player_transform_map[selected_player].Find("Selected").gameObject.SetActive(false);
        }
        selected_player = "";
        players_card_list = new PlayersTransformList();
        players_card_list.batsmen = new List<Transform>();
        players_card_list.bowlers = new List<Transform>();
        substitute_players = new List<PlayerData>();
        playing_eleven_players = new List<PlayerData>();
        player_transform_map = new Dictionary<string, Transform>();

        //local players
        foreach(PlayerData player in local_players.batsmen)
        {
            if(playing_eleven_list.batsmen.Contains(player.id) || playing_eleven_list.bowlers.Contains(player.id))
            {
                playing_eleven_players.Add(player);
            }
        }

        foreach(PlayerData player in local_players.bowlers)
        {
            if(playing_eleven_list.batsmen.Contains(player.id) || playing_eleven_list.bowlers.Contains(player.id))
            {
                playing_eleven_players.Add(player);
            }
        }

        // Star players outside both lineup lists become substitutes. The append order (local
        // batsmen, local bowlers, star batsmen, star bowlers) decides which slot each eleven
        // member lands in.
        foreach(PlayerData player in star_players.batsmen)
        {
            if(!playing_eleven_list.batsmen.Contains(player.id) && !playing_eleven_list.bowlers.Contains(player.id))
            {
                substitute_players.Add(player);
            }
            else
            {
                playing_eleven_players.Add(player);
            }
        }

        foreach(PlayerData player in star_players.bowlers)
        {
            if(!playing_eleven_list.batsmen.Contains(player.id) && !playing_eleven_list.bowlers.Contains(player.id))
            {
                substitute_players.Add(player);
            }
            else
            {
                playing_eleven_players.Add(player);
            }
        }

        // Tab and Next handlers read playing_eleven_players when clicked, so later swaps are
        // reflected in what they send.
        renderPlayingEleven();
        renderSubstitutePanel();
        renderTabs();
        renderFooter();

        if(opponent_players_data.Count > 0)
        {
            renderOpponenOrder();
        }
    }

    void renderOpponenOrder()
    {
        // Children are filled in list order, one per opponent, so OpponentLineup needs at least as
        // many children as opponent_players_data has entries.
        Transform content = transform.Find("Content/OpponentLineup");

        int index = 0;
        foreach(PlayerData player in opponent_players_data)
        {
            Transform player_panel = content.GetChild(index);
            renderOpponentCard(player_panel, player);
            index++;
        }
    }

    void renderOpponentCard(Transform player_panel, PlayerData player)
    {
        //Star players
        if(player.type == "STAR") 
        {
            player_panel.Find("StarPlayerCard").gameObject.SetActive(true);
            player_panel.Find("LocalPlayerCard").gameObject.SetActive(false);
            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().is_in_batting_order = true;

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayerBattingOrderStrip(player);
            // Opponent row taps get an empty handler, so they never change the selection; only the
            // Info button reacts, by opening the detail view.
            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().onRowClickListener = (player_id) =>
            {
            };

            player_panel.Find("StarPlayerCard/Info").GetComponent<Button>().onClick.AddListener(delegate
            {
                renderSelectedPlayer(player);
            });
        }
        else //local players
        {
            player_panel.Find("StarPlayerCard").gameObject.SetActive(false);
            player_panel.Find("LocalPlayerCard").gameObject.SetActive(true);
            player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().renderLocalPlayerBattingOrderStrip(player);
            player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().onRowClickListener = (player_id) =>
            {
            };

            player_panel.Find("LocalPlayerCard/Info").GetComponent<Button>().onClick.AddListener(delegate
            {
                // true routes the detail view to the reduced local-player layout.
                renderSelectedPlayer(player, true);
            });
        }
    }

    void renderPlayingEleven()
    {
        int index = 0;

        foreach(PlayerData player in playing_eleven_players)
        {
            Transform player_panel = null;
            // The first 3 players go to TopPanel, the next 4 to MidPanel (child index − 3) and the
            // rest to BottomPanel (index − 7). For example, the ninth player, index 8, takes
            // BottomPanel child 1.
            if (index < 3)
            {
                player_panel = transform.Find("Content/SelectedPlayers/TopPanel").GetChild(index);

            }
            else if(index < 7)
            {
                player_panel = transform.Find("Content/SelectedPlayers/MidPanel").GetChild(index - 3);
            }
            else
            {
                player_panel = transform.Find("Content/SelectedPlayers/BottomPanel").GetChild(index - 7);
            }

            player_transform_map[player.id] = player_panel;

            renderCard(player_panel, player, true);

            // Outside the tutorial, the first slot's Button is clicked in code so the screen opens
            // with it acted on; in the tutorial the hand pointer drives the clicks instead.
            if(index == 0 && !is_ftue)
            {
                player_panel.GetComponent<Button>().onClick.Invoke();
            }
            
            index++;
        }
    }

    void renderSubstitutePanel()
    {
        // With no substitutes, the Extras column is hidden and the content padding and spacing are
        // changed for the remaining panels; otherwise both return to 0.
        if(substitute_players.Count < 1)
        {
            transform.Find("Content").GetComponent<HorizontalLayoutGroup>().padding.left = 200;
            transform.Find("Content").GetComponent<HorizontalLayoutGroup>().spacing = 100;
            transform.Find("Content/Extras").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Content").GetComponent<HorizontalLayoutGroup>().padding.left = 0;
            transform.Find("Content").GetComponent<HorizontalLayoutGroup>().spacing = 0;
            transform.Find("Content/Extras").gameObject.SetActive(true);
        }
        int index = 0;
        foreach(PlayerData player in substitute_players)
        {
            Transform player_panel = null;
            // Existing substitute cards are reused. When more are needed, child 0 is cloned under
            // the same Content parent, so that first child must exist.
            if(index < transform.Find("Content/Extras/Players/ViewPort/Content").childCount)
            {
                player_panel = transform.Find("Content/Extras/Players/ViewPort/Content").GetChild(index);
            }
            else
            {
                player_panel = Instantiate(transform.Find("Content/Extras/Players/ViewPort/Content").GetChild(0).transform, transform.Find("Content/Extras/Players/ViewPort/Content").GetChild(0).transform.position, Quaternion.identity, transform.Find("Content/Extras/Players/ViewPort/Content"));
            }

            player_transform_map[player.id] = player_panel;

            player_panel.gameObject.SetActive(true);

            renderCard(player_panel, player);
            
            index++;
        }

        // Cards beyond the current substitutes are hidden. With no substitutes the loop is
        // skipped, since the whole Extras column is already off.
        for(int i = index; substitute_players.Count > 0 && i < transform.Find("Content/Extras/Players/ViewPort/Content").childCount; i++)
        {
            transform.Find("Content/Extras/Players/ViewPort/Content").GetChild(i).gameObject.SetActive(false);
        }

        StartCoroutine(waitAndAddTutorial());
    }

    /// <summary>
    /// After half a second in the tutorial, it chains three hand pointers: first substitute card,
    /// then first TopPanel slot, then Next. Each pointer's handler clicks the real button before
    /// showing the next pointer, walking the player through one swap and the confirmation; each
    /// step is tracked as seen and clicked.
    /// </summary>
    IEnumerator waitAndAddTutorial()
    {
        yield return new WaitForSeconds(0.5f);

        if(is_ftue)
        {
            HandPointerData hand_pointer_data = new HandPointerData();
            hand_pointer_data.pointer_panel = transform.Find("Content/Extras/Players/ViewPort/Content").GetChild(0).gameObject;
            hand_pointer_data.position = "TOP";
            firebaseTracker("ftue", "hand_pointer_playing_eleven1_seen");
            hand_pointer_data.onClickListener = delegate () 
            { 
                firebaseTracker("ftue", "hand_pointer_playing_eleven1_clicked");
                transform.Find("Content/Extras/Players/ViewPort/Content").GetChild(0).GetComponent<Button>().onClick.Invoke();
                hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = transform.Find("Content/SelectedPlayers/TopPanel").GetChild(0).gameObject;
                hand_pointer_data.position = "TOP";
                firebaseTracker("ftue", "hand_pointer_playing_eleven2_seen");
                hand_pointer_data.onClickListener = ()=>
                {
                    firebaseTracker("ftue", "hand_pointer_playing_eleven2_clicked");
                    transform.Find("Content/SelectedPlayers/TopPanel").GetChild(0).GetComponent<Button>().onClick.Invoke(); 
                    hand_pointer_data = new HandPointerData();
                    hand_pointer_data.pointer_panel = footer.Find("Next").gameObject;
                    hand_pointer_data.position = "BOTTOM";
                    firebaseTracker("ftue", "hand_pointer_playing_eleven3_seen");
                    hand_pointer_data.onClickListener = () => 
                    {
                        firebaseTracker("ftue", "hand_pointer_playing_eleven3_clicked");
                        footer.Find("Next").GetComponent<Button>().onClick.Invoke();
                    };
                    GameManager.instance.renderTutorial(hand_pointer_data);
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
            };    

            GameManager.instance.renderTutorial(hand_pointer_data);
        }
    }

    /// <summary>
    /// Any type other than "STAR" is treated as local. The row callback ignores the id it receives
    /// and uses the captured player, so re-rendering a panel during a swap makes it report its new
    /// occupant.
    /// </summary>
    void renderCard(Transform panel, PlayerData player, bool is_in_playing_eleven = false)
    {
        if(player.type == "STAR") //star player
        {
            panel.GetComponent<StarPlayerCardController>().renderStarPlayerMidCard(player, is_in_playing_eleven);
            panel.GetComponent<StarPlayerCardController>().onRowClickListenerPlayingEleven = (player_id, in_playing_eleven) =>
            {
                selectDeselect(player,in_playing_eleven);
            };
        }
        else //local player
        {
            panel.GetComponent<LocalPlayerCardController>().renderStarPlayerMidCard(player, is_in_playing_eleven);
            panel.GetComponent<LocalPlayerCardController>().onRowClickListenerPlayingEleven = (player_id, in_playing_eleven) =>
            {
                selectDeselect(player,in_playing_eleven);
            };
        }
    }

    /// <summary>
    /// Once a previous selection exists, two players both in the eleven or both substitutes just
    /// move the selection. One of each swaps them. Tapping the card already selected changes
    /// nothing and leaves it highlighted.
    /// </summary>
    void selectDeselect(PlayerData current_selected_player, bool is_in_playing_eleven)
    {
        if(selected_player != "")
        {
            player_transform_map[selected_player].Find("Selected").gameObject.SetActive(false);
        }

        if(selected_player == "")
        {
            selected_player = current_selected_player.id;
            renderSelectedPlayer(current_selected_player, current_selected_player.type != "STAR");
        }
        else if(selected_player != current_selected_player.id)
        {
            // Contains below must recognise the object found here as the one held in
            // playing_eleven_players for the swap cases to be chosen.
            PlayerData selected_player_data = players_data_map[selected_player];

            if(playing_eleven_players.Contains(selected_player_data))
            {
                if(playing_eleven_players.Contains(current_selected_player))
                {
                    selected_player = current_selected_player.id;

                    renderSelectedPlayer(current_selected_player, current_selected_player.type != "STAR");
                }
                else
                {
                    // The tapped substitute is redrawn in the eleven slot (panel2) and the
                    // previous selection in the substitute card (panel1), then the list and map
                    // are updated to match.
                    Transform panel1 = player_transform_map[current_selected_player.id];
                    Transform panel2 = player_transform_map[selected_player_data.id];
                    
                    renderCard(panel2,current_selected_player, is_in_playing_eleven: true);
                    renderCard(panel1,selected_player_data);
                    
                    playing_eleven_players.Remove(selected_player_data);
                    // Remove then Add puts the incoming player at the end of the list, so
                    // getPlayingEleven's order no longer follows slot positions after a swap.
                    playing_eleven_players.Add(current_selected_player);
                    player_transform_map[current_selected_player.id] = panel2;
                    player_transform_map[selected_player_data.id] = panel1;

                    renderSelectedPlayer(current_selected_player, current_selected_player.type != "STAR");
                    selected_player = current_selected_player.id;
                }
            }
            else 
            {
                if(playing_eleven_players.Contains(current_selected_player))
                {
                    // Mirror case: a substitute was selected and an eleven member is tapped. The
                    // substitute moves into the eleven slot, while the tapped player and the
                    // selection move to the substitute card.
                    Transform panel1 = player_transform_map[current_selected_player.id];
                    Transform panel2 = player_transform_map[selected_player_data.id];
                    
                    renderCard(panel2,current_selected_player);
                    renderCard(panel1,selected_player_data,is_in_playing_eleven: true);
                    
                    playing_eleven_players.Remove(current_selected_player);
                    playing_eleven_players.Add(selected_player_data);
                    player_transform_map[current_selected_player.id] = panel2;
                    player_transform_map[selected_player_data.id] = panel1;

                    renderSelectedPlayer(current_selected_player, current_selected_player.type != "STAR");
                    selected_player = current_selected_player.id;
                }
                else
                {
                     selected_player = current_selected_player.id;
                     renderSelectedPlayer(current_selected_player, current_selected_player.type != "STAR");
                }
            }
        }

        // The highlight goes on whichever panel now shows the selected player; after a swap, that
        // is the panel it just moved into.
        player_transform_map[selected_player].Find("Selected").gameObject.SetActive(true);
    }

    /// <summary>
    /// Star players get the full details panel with portrait, nickname, persona badge, stars and
    /// level. Local players get a reduced panel with the portrait hidden and no badge, stars or
    /// level.
    /// </summary>
    void renderSelectedPlayer(PlayerData player, bool local_player = false)
    {
        transform.Find("Content/SelectedPlayer").gameObject.SetActive(true);
        if (!local_player)
        {
            transform.Find("Content/SelectedPlayer/Content/Details").gameObject.SetActive(true);
            transform.Find("Content/SelectedPlayer/Content/LocalPlayerDetails").gameObject.SetActive(false);
            Component player_image = transform.Find("Content/SelectedPlayer/Content/Details/PlayerImage");
            player_image.gameObject.SetActive(true);
            player_image.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
            player_image.GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player.image_id);

            Transform detail_panel = transform.Find("Content/SelectedPlayer/Content/Details");
            detail_panel.Find("Name").GetComponent<Text>().text = player.name;
            detail_panel.Find("NickName").GetComponent<Text>().text = player.nickname;
            detail_panel.Find("Power").GetComponent<Text>().text = "" + player.strength;
            detail_panel.Find("Level").GetComponent<Text>().text = "" + player.level;

            // Batsmen show their batting style and everyone else their bowling style; a null style
            // shows blank.
            if(player.classification == "BATSMAN")
            {
                detail_panel.Find("Style").GetComponent<Text>().text = player.batting_style == null ? "" : player.batting_style;
            }
            else
            {
                detail_panel.Find("Style").GetComponent<Text>().text = player.bowling_style == null ? "" : player.bowling_style;
            }

            if(player.persona.name == "Technical")
            {
                detail_panel.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");
                detail_panel.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
            }
            else if(player.persona.name == "Powerful")
            {
                detail_panel.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");
                detail_panel.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
            }
            else if(player.persona.name == "Balanced")
            {
                detail_panel.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");
                detail_panel.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
            }
            else if(player.persona.name == "Unpredictable")
            {
                detail_panel.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");
                detail_panel.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
            }
            else
            {
                detail_panel.Find("Type").gameObject.SetActive(false);
            }

            // current_star sets the filled stars and star the potential ones shown beyond them.
            renderStars(detail_panel.Find("StarPanel"),player.current_star,player.star);

            detail_panel.Find("Level").GetComponent<Text>().text = "" + player.level;

            detail_panel.Find("Type").gameObject.SetActive(true);
            detail_panel.Find("StarPanel").gameObject.SetActive(true);
            detail_panel.Find("Level").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Content/SelectedPlayer").gameObject.SetActive(true);
            transform.Find("Content/SelectedPlayer/Content/Details").gameObject.SetActive(false);
            transform.Find("Content/SelectedPlayer/Content/LocalPlayerDetails").gameObject.SetActive(true);
            Component player_image = transform.Find("Content/SelectedPlayer/Content/LocalPlayerDetails/PlayerImage");
            player_image.GetComponent<Image>().color = GameManager.instance.hexToColor("#000000");
            player_image.gameObject.SetActive(false);

            Transform detail_panel = transform.Find("Content/SelectedPlayer/Content/LocalPlayerDetails");
            detail_panel.Find("Name").GetComponent<Text>().text = player.name;
            detail_panel.Find("Power").GetComponent<Text>().text = "" + player.strength;

            if(player.classification == "BATSMAN")
            {
                detail_panel.Find("Style").GetComponent<Text>().text = player.batting_style == null ? "" : player.batting_style;
            }
            else
            {
                detail_panel.Find("Style").GetComponent<Text>().text = player.bowling_style == null ? "" : player.bowling_style;
            }

            detail_panel.Find("Type").gameObject.SetActive(false);
            detail_panel.Find("StarPanel").gameObject.SetActive(false);
            detail_panel.Find("Level").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walks the children by index: those below star_number get the solid tint, those below
    /// potential_star the second tint, and the rest are hidden. For example, values 2 and 4 with
    /// five children give stars 0–1 solid, 2–3 second tint and 4 hidden.
    /// </summary>
    void renderStars(Transform star_panel, int star_number, int potential_star)
    {
        int index = 0;
        foreach(Transform child in star_panel)
        {
            if( index < star_number )
            {
                star_panel.GetChild(index).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
                star_panel.GetChild(index).gameObject.SetActive(true);
            }
            else if (index < potential_star)
            {
                star_panel.GetChild(index).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF65");
                star_panel.GetChild(index).gameObject.SetActive(true);
            }
            else
            {
                star_panel.GetChild(index).gameObject.SetActive(false);
            }

            index++;
        }
    }

    public void renderTabs()
    {
        // Listeners are replaced, not added, so rendering again leaves one handler per tab. The
        // callback gets 1 for batting order or 2 for bowling order, with a fresh lineup snapshot.
        tabs.Find("BattingOrder").GetComponent<Button>().onClick.RemoveAllListeners();
        tabs.Find("BattingOrder").GetComponent<Button>().onClick.AddListener(delegate
        {
            addTracker("SET_ORDER", "BATTING_ORDER", "CLICKED");
            onClickListenerOfTabSwitchButton(getPlayingEleven(), 1);        
        });

        tabs.Find("BowlingOrder").GetComponent<Button>().onClick.RemoveAllListeners();
        tabs.Find("BowlingOrder").GetComponent<Button>().onClick.AddListener(delegate
        {
            addTracker("SET_ORDER", "BOWLING_ORDER", "CLICKED");
            onClickListenerOfTabSwitchButton(getPlayingEleven(), 2);
        });
    }

    void renderFooter()
    {
        footer.Find("Next").GetComponent<Button>().onClick.RemoveAllListeners();
        footer.Find("Next").GetComponent<Button>().onClick.AddListener(delegate
        {
            addTracker("SET_ORDER", "DONE", "CLICKED");
            onClickListenerOfDoneButton(getPlayingEleven());
        });
    }

    /// <summary>
    /// Rebuilt on each call in list order: "BATSMAN" goes to batsmen and any other classification
    /// to bowlers.
    /// </summary>
    PlayingElevenPlayers getPlayingEleven()
    {
        PlayingElevenPlayers new_playing_eleven = new PlayingElevenPlayers();
        foreach(PlayerData player in playing_eleven_players)
        {
            if(player.classification == "BATSMAN")
            {
                new_playing_eleven.batsmen.Add(player.id);
            }
            else 
            {
                new_playing_eleven.bowlers.Add(player.id);
            }
        }
        return new_playing_eleven;
    }
}
