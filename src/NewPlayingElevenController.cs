/*
 * Runs the screen where the user edits a playing eleven. Star players are split between fixed
 * lineup slots and a scrollable bench of slots, and tapping a card swaps the player in or out.
 * renderPlayingEleven must run first, because it stores three things the later handlers read and
 * change: the shared lineup object, the id-to-player map and the pool of local players outside the
 * lineup. A tap on a bench card runs onPlayerSelect and a tap on a lineup card runs
 * onPlayerDeSelect; each moves ids between the lineup lists and the pool, shrinks the old card
 * with closeSelectedCard, renders the player in a free slot and updates the total strength on the
 * power label. The tab and Next buttons pass the same lineup object to callbacks set by the owner,
 * and the arrow buttons push the bench scroll view.
 */
#pragma warning disable 0219, 0414, 0162
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;


public class NewPlayingElevenController: BaseController
{


    public Sprite active;

    public Sprite inactive;

    const int MAX_BATSMEN = 6;

    const int MAX_BOWLERS = 5;

    public Action<string> onRowClickListener;

    public SetOrderData set_order_data;

    public Transform header;

    public Transform star_player_panel;

    public Transform team_stars;


    public bool is_ftue;


    public Transform footer;

    public Transform tabs;

    public Transform selected_players_panel;

    public Transform substitute_players_panel;

    public Action<PlayingElevenPlayers> onClickListenerOfDoneButton;

    public Action<PlayingElevenPlayers,int> onClickListenerOfTabSwitchButton;

    public Action onClickListenerOfBackButton;

    public Transform local_player_panel;

    PlayersList star_players_list, local_players_list;

    /// <summary>
    /// Cards rendered since the last renderPlayingEleven. renderCard puts lineup cards in the
    /// batsmen list and bench cards in the bowlers list, whatever the player's role.
    /// </summary>
    PlayersTransformList players_card_list;

    Dictionary<string,Transform> player_transform_map;

    /// <summary>
    /// Free slots: lineup slots with no card and bench slots with no player. Handlers take the
    /// first entry, and the closing animation's callback hands back the slot it vacated, so a slot
    /// is reused only after its card has shrunk away.
    /// </summary>
    List<Transform> empty_substitute_player_transforms, empty_selected_player_transforms, players_panel_transforms;

    /// <summary>
    /// Lineup of player ids, split into batsmen and bowlers lists. The select and deselect handlers
    /// edit it in place, and the tab and Next callbacks receive this same object.
    /// </summary>
    PlayingElevenPlayers playing_eleven_list;

    /// <summary>
    /// Local players whose ids are in neither lineup list. A local bumped out by a star joins this
    /// pool, and a local pulled in to fill a vacancy leaves it.
    /// </summary>
    List<PlayerData> substitute_local_players;

    /// <summary>
    /// Lookup from player id to data. Every id in the lineup and every id a card reports must be a
    /// key here, or the indexer throws KeyNotFoundException.
    /// </summary>
    Dictionary<string,PlayerData> players_data_map;

    /// <summary>
    /// Shape of both the card-closing and the power-label animations, sampled at elapsed time
    /// divided by duration. A curve that ends at 1 shrinks a closing card fully away.
    /// </summary>
    public AnimationCurve anim_curve;

    /// <summary>
    /// Seconds a closing card takes to shrink. At zero or below, the shrink loop is skipped and the
    /// card is hidden straight away.
    /// </summary>
    public float anim_time;

    /// <summary>
    /// Entry point. It stores the lineup and the map, resets per-render state, builds the pool of
    /// local players, then renders the star cards, wires the buttons and shows the power total in
    /// green.
    /// </summary>
    public void renderPlayingEleven(PlayersList star_players, PlayersList local_players, Dictionary<string,PlayerData> players_map, PlayingElevenPlayers playing_eleven)
    {


        gameObject.SetActive(true);

        playing_eleven_list = playing_eleven;

        players_data_map = players_map;

        players_card_list = new PlayersTransformList();

        players_card_list.batsmen = new List<Transform>();

        players_card_list.bowlers = new List<Transform>();

        substitute_local_players = new List<PlayerData>();

        player_transform_map = new Dictionary<string,Transform>();


        // A local player joins the pool only if its id is in neither lineup list. Pool order is
        // local batsmen, then local bowlers. For example, with local batsmen A and B, local bowler
        // C and only A in the lineup, the pool is B then C.
        foreach (PlayerData player_data in local_players.batsmen)
        {

            if (!playing_eleven_list.batsmen.Contains(player_data.id) && !playing_eleven_list.bowlers.Contains(player_data.id))
            {

                substitute_local_players.Add(player_data);

            }

        }


        foreach (PlayerData player_data in local_players.bowlers)
        {

            if (!playing_eleven_list.batsmen.Contains(player_data.id) && !playing_eleven_list.bowlers.Contains(player_data.id))
            {

                substitute_local_players.Add(player_data);

            }

        }

        // The star panel uses the lineup stored above to decide which stars go into lineup slots
        // and which go onto the bench.
        renderStarPlayerPanel(star_players);

        renderTabs();

        renderFooter();

        renderTeamStars(false);



    }


    /// <summary>
    /// Lays out the star players. Lineup members fill lineup slots in order from the first child,
    /// and the rest fill bench slots, cloning the first bench slot when the existing ones run out.
    /// Afterwards the unfilled slots of both panels are recorded as free. Sorted batsmen are placed
    /// before sorted bowlers.
    /// </summary>
    public void renderStarPlayerPanel(PlayersList star_players)
    {

        // Orders by strength from high to low. On equal strength the nested checks cannot match,
        // so String.Compare on the names decides. For example, Bo 7, Al 9 and Cy 7 sort to Al, Bo,
        // Cy.
        star_players.batsmen.Sort(delegate(PlayerData first_player, PlayerData second_player) {

            if (first_player.strength < second_player.strength) {

                return 1;

            } else if (first_player.strength > second_player.strength)

            {

                return -1;

            } else

            {


                if (first_player.strength > second_player.strength)
                {

                    return 1;

                }
                else if (first_player.strength < second_player.strength)
                {

                    return -1;

                }
                else {

                    return String.Compare(first_player.name,second_player.name);

                }

            }


        });


        // Bowlers use the same strength-then-name order as batsmen.
        star_players.bowlers.Sort(delegate(PlayerData first_player, PlayerData second_player) {

            if (first_player.strength < second_player.strength) {

                return 1;

            } else if (first_player.strength > second_player.strength)

            {

                return -1;

            } else

            {


                if (first_player.strength > second_player.strength)
                {

                    return 1;

                }
                else if (first_player.strength < second_player.strength)
                {

                    return -1;

                }
                else {

                    return String.Compare(first_player.name,second_player.name);

                }

            }


        });


        // Every bench slot starts hidden. renderCard shows again the ones that receive a player;
        // the rest stay hidden and are counted as free.
        foreach (Transform empty_player_panel in substitute_players_panel)
        {

            empty_player_panel.gameObject.SetActive(false);

        }



        // Lineup slots are reset to Add with no card, so slots left over from an earlier render do
        // not keep their old players.
        foreach (Transform empty_player_panel in selected_players_panel)
        {

            empty_player_panel.Find("Add").gameObject.SetActive(true);

            empty_player_panel.Find("StarPlayerCard").gameObject.SetActive(false);

            empty_player_panel.Find("StarPlayerCard/Remove").gameObject.SetActive(false);

        }

        // These lists record which slots were filled, so the loops further down can collect the
        // free ones.
        List<Transform> filled_fixture_panels = new List<Transform>(),
                        filled_start_player_panels = new List<Transform>();

        empty_substitute_player_transforms = new List<Transform>();

        empty_selected_player_transforms = new List<Transform>();


        int count_selected_panels = 0;

        int count_substitute_panels = 0;

        foreach (PlayerData player_data in star_players.batsmen)
        {

            if (playing_eleven_list.batsmen.Contains(player_data.id) || playing_eleven_list.bowlers.Contains(player_data.id))
            {

                // GetChild throws if there are more lineup stars than lineup slot children, so the
                // panel needs at least one child per star in the lineup.
                renderCard(selected_players_panel.GetChild(count_selected_panels), player_data, true);

                filled_start_player_panels.Add(selected_players_panel.GetChild(count_selected_panels));

                count_selected_panels++;

            }
            else
            {

                Transform player_panel = null;

                if (count_substitute_panels < substitute_players_panel.childCount)
                {

                    player_panel = substitute_players_panel.GetChild(count_substitute_panels);

                }
                else
                {

                    // The clone copies the first bench slot's hierarchy. renderCard then replaces
                    // the player shown and the click handler.
                    player_panel = Instantiate(substitute_players_panel.GetChild(0).transform, substitute_players_panel.GetChild(0).transform.position, Quaternion.identity);

                    player_panel.SetParent(substitute_players_panel, false);

                }


                renderCard(player_panel, player_data);

                filled_fixture_panels.Add(player_panel);

                count_substitute_panels++;


            }


        }

        foreach (PlayerData player_data in star_players.bowlers)
        {

            if (playing_eleven_list.batsmen.Contains(player_data.id) || playing_eleven_list.bowlers.Contains(player_data.id))
            {

                renderCard(selected_players_panel.GetChild(count_selected_panels), player_data, true);

                filled_start_player_panels.Add(selected_players_panel.GetChild(count_selected_panels));

                count_selected_panels++;

            }
            else
            {

                Transform player_panel = null;

                if (count_substitute_panels < substitute_players_panel.childCount)
                {

                    player_panel = substitute_players_panel.GetChild(count_substitute_panels);

                }
                else
                {

                    player_panel = Instantiate(substitute_players_panel.GetChild(0).transform, substitute_players_panel.GetChild(0).transform.position, Quaternion.identity);

                    player_panel.SetParent(substitute_players_panel, false);

                }


                renderCard(player_panel, player_data);

                filled_fixture_panels.Add(player_panel);

                count_substitute_panels++;


            }


        }




        // Bench slots not filled above, including hidden ones, become free slots in child order.
        foreach (Transform fixture_card in substitute_players_panel)
        {

            if (!filled_fixture_panels.Contains(fixture_card))
            {

                empty_substitute_player_transforms.Add(fixture_card);

            }


        }

       // Lineup slots without a star become free lineup slots in child order.
       foreach (Transform player_panel in selected_players_panel)
        {

            if (!filled_start_player_panels.Contains(player_panel))
            {

                empty_selected_player_transforms.Add(player_panel);

            }


        }


        // The arrow buttons scroll the bench by setting the ScrollRect's velocity: negative x for
        // Right, positive x for Left.
        substitute_players_panel.parent.parent.Find("Right").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {

            substitute_players_panel.parent.parent.GetComponent<ScrollRect>().velocity=new Vector2(-500,0);

        });


        substitute_players_panel.parent.parent.Find("Left").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();

        substitute_players_panel.parent.parent.Find("Left").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {

            substitute_players_panel.parent.parent.GetComponent<ScrollRect>().velocity=new Vector2(500,0);

        });




    }


    /// <summary>
    /// Fills one slot with a player's card. With is_selected, the slot shows the card and its
    /// Remove control, and a tap deselects the player. Otherwise the slot shows Add and a tap
    /// selects the player. Each call replaces the card's click handler, so a reused slot reacts
    /// only for its new player.
    /// </summary>
    public void renderCard(Transform player_panel,PlayerData player, bool is_selected = false)
    {

        player_panel.gameObject.SetActive(true);

        if (is_selected)
        {

            player_panel.Find("Add").gameObject.SetActive(false);

            player_panel.Find("StarPlayerCard").gameObject.SetActive(true);

            player_panel.Find("StarPlayerCard/Remove").gameObject.SetActive(true);

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().set_order_playing_eleven = true;

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().battle_card_ref = transform.parent.parent.Find("BattleCard");


            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(player, true, true, false, false, true);

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().onRowClickListener = (string player_id) => {

                onPlayerDeSelect(player_panel, player_id);

            };

             // Lineup cards are added to the batsmen list here and bench cards to the bowlers list
             // below, by slot kind rather than by role.
             players_card_list.batsmen.Add(player_panel);

        }
        else
        {

            player_panel.gameObject.SetActive(true);

            player_panel.Find("Add").gameObject.SetActive(true);

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().set_order_playing_eleven = true;

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().battle_card_ref = transform.parent.parent.Find("BattleCard");


            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(player, true, false, false, false, false);

            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().onRowClickListener = (string player_id) => {

                onPlayerSelect(player_panel, player_id);

            };

            players_card_list.bowlers.Add(player_panel);

        }

    }

    /// <summary>
    /// Moves a bench star into the lineup when a lineup slot is free. A local on the same side is
    /// bumped to the pool, the star's id is added to its list, the bench card shrinks away and the
    /// star is rendered in the first free lineup slot. With no free lineup slot only the green
    /// pulse of the power label happens.
    /// </summary>
    public void onPlayerSelect(Transform selected_player_panel,string player_id)
    {

        PlayerData player_data = players_data_map[player_id];

        if (empty_selected_player_transforms.Count > 0)
        {

            // Anything not classified BATSMAN counts as the bowling side when choosing whom to
            // bump.
            Boolean push_batsmen = true;


            if (player_data.classification == "BATSMAN")
            {

                push_batsmen = true;

            }
            else
            {

                push_batsmen = false;

            }





            if (push_batsmen)
            {


                // Bumps the first non-star in lineup order. If every member of that list is a
                // star, nobody is bumped.
                foreach (var player in playing_eleven_list.batsmen)
                {

                    PlayerData local_player = players_data_map[player];

                    if (local_player.type != "STAR")
                    {

                        // The break right after Remove ends the foreach before its enumerator
                        // advances again, which would throw because the list has changed.
                        playing_eleven_list.batsmen.Remove(player);

                        substitute_local_players.Add(local_player);

                        break;

                    }

                }


            }
            else
            {


                foreach (var player in playing_eleven_list.bowlers)
                {

                    PlayerData local_player = players_data_map[player];

                    if (local_player.type != "STAR")
                    {

                        playing_eleven_list.bowlers.Remove(player);

                        substitute_local_players.Add(local_player);

                        break;

                    }

                }

            }
            
            // Only the BATSMAN and BOWLER classifications add the id to the lineup.
            if (player_data.classification == "BATSMAN")
            {

                addTracker("SET_ORDER", "BATSMAN", "ADDED");
                
                playing_eleven_list.batsmen.Add(player_id);

            }
            else if (player_data.classification == "BOWLER")
            {

                addTracker("SET_ORDER", "BOWLER", "ADDED");
                
                playing_eleven_list.bowlers.Add(player_id);

            }

            // Only Add is hidden here; the whole bench slot is hidden when the closing animation
            // ends.
            selected_player_panel.Find("Add").gameObject.SetActive(false);

            // The bench slot becomes free for a later deselect only once its card has closed.
            System.Action nextCard = () => { 
                empty_substitute_player_transforms.Add(selected_player_panel);
            };

           StartCoroutine(closeSelectedCard(selected_player_panel, false, nextCard));


             // The star appears in the lineup slot straight away, while its bench card is still
             // shrinking.
             renderCard(empty_selected_player_transforms[0], players_data_map[player_id], true);

                empty_selected_player_transforms.RemoveAt(0);


        }


        renderTeamStars(false);


    }

    /// <summary>
    /// Shrinks a slot's card over anim_time by scaling it with 1 minus the curve value. If
    /// deselected, it then resets the slot to Add; otherwise it hides the whole slot. Finally it
    /// restores the card's scale and runs the callback, which both callers in this class supply.
    /// </summary>
    IEnumerator closeSelectedCard(Transform card_panel, bool deselected = true, Action renderNextCard = null)
    {

        Transform card_instance = card_panel.Find("StarPlayerCard");

        float timer = 0;

        Vector2 old_scale = card_instance.localScale;

        Vector2 new_scale = old_scale;

        while (timer < anim_time)
        {

            timer+=Time.deltaTime;

            // For example, at scale 1 a curve value of 0.25 gives scale 0.75, and a value of 1
            // gives 0.
            card_instance.localScale = new_scale - new_scale * anim_curve.Evaluate(timer/anim_time);

            yield return null;
        }

        if (deselected)
        {
            
            card_instance.gameObject.SetActive(false);

            card_panel.Find("Add").gameObject.SetActive(true);

            card_panel.Find("StarPlayerCard/Remove").gameObject.SetActive(false);

        }
        else
        {

            card_panel.gameObject.SetActive(false);

        }


        // Restoring the scale lets the slot show a full-size card the next time renderCard fills
        // it.
        card_instance.localScale = old_scale;


        // The callback is what returns the vacated slot to its free list.
        renderNextCard();

    }


    /// <summary>
    /// Moves a lineup star back to the bench. Its id leaves its list, the first matching non-star
    /// from the pool joins the lineup, the lineup card shrinks, and the player is rendered in the
    /// first free bench slot or in a new clone at the end. The power label then pulses red.
    /// </summary>
    public void onPlayerDeSelect(Transform deselected_player_panel,string player_id)
    {


        PlayerData player_data = players_data_map[player_id];


        // An id already absent from both lists skips the lineup edit, but the card still moves to
        // the bench.
        if (playing_eleven_list.bowlers.Contains(player_id) || playing_eleven_list.batsmen.Contains(player_id))
        {

            if (player_data.classification == "BATSMAN")
            {

                addTracker("SET_ORDER", "BATSMAN", "REMOVED");


                playing_eleven_list.batsmen.Remove(player_id);

            }
            else if (player_data.classification == "BOWLER")
            {

                 addTracker("SET_ORDER", "BOWLER", "REMOVED");
                
                playing_eleven_list.bowlers.Remove(player_id);
               

            }

            // With an empty pool the vacancy stays unfilled and the lineup loses one member.
            if (substitute_local_players.Count > 0)
            {

                 Boolean push_batsmen = true;


            if (player_data.classification == "BATSMAN")
            {

                push_batsmen = true;

            }
            else
            {

                push_batsmen = false;

            }



            // Pool players of the other side are skipped, so if none matches, nobody joins. Each
            // Remove is followed by break, for the same enumerator reason as in onPlayerSelect.
            foreach (PlayerData player in substitute_local_players)
            {



                if (player.type != "STAR")
                    {


                        if (push_batsmen && player.classification == "BATSMAN")
                        {

                            playing_eleven_list.batsmen.Add(player.id);

                            substitute_local_players.Remove(player);

                            break;

                        }
                        else if (push_batsmen == false && player.classification == "BOWLER")
                        {

                            playing_eleven_list.bowlers.Add(player.id);

                            substitute_local_players.Remove(player);

                            break;

                        }



                    }

            }



            }

        }
 

        Transform local_player_panel =  null;

        bool is_empty = false;

        // The first free bench slot is reused. Only when none is free is a clone of the first
        // bench slot added as the last child.
        if (empty_substitute_player_transforms.Count > 0)
        {

           local_player_panel = empty_substitute_player_transforms[0];

           is_empty=true;

        }
        else
        {

            local_player_panel =  Instantiate(substitute_players_panel.GetChild(0).transform, substitute_players_panel.GetChild(0).transform.position, Quaternion.identity);

            local_player_panel.SetParent(substitute_players_panel, false);

            local_player_panel.SetAsLastSibling();

        }


        // The vacated lineup slot becomes free for the next selection once its card has closed.
        System.Action nextCard = () => {
            empty_selected_player_transforms.Add(deselected_player_panel);
        };



        // The lineup card starts shrinking while the player is rendered on the bench in the same
        // frame.
        StartCoroutine(closeSelectedCard(deselected_player_panel,true, nextCard));

        renderCard(local_player_panel, player_data);

        if (is_empty)
            {

                // The reused slot leaves the free list; a fresh clone was never in it.
                empty_substitute_player_transforms.RemoveAt(0);

            }

        // The true argument selects the red colour for the power label.
        renderTeamStars(true);

    }

    public void debugPlayingEleven()
    {

    }

    public bool show_tutorial=true;

    /// <summary>
    /// Each tab button clears its earlier listeners before adding its own, so repeated renders do
    /// not stack handlers. The tab callback must be assigned before a tab is tapped.
    /// </summary>
    public void renderTabs()
    {

        tabs.Find("BattingOrder").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();

        tabs.Find("BattingOrder").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {

        addTracker("SET_ORDER", "BATTING_ORDER", "CLICKED");

            // Batting sends 1 and bowling sends 2, together with the current lineup object.
            onClickListenerOfTabSwitchButton(playing_eleven_list,1);

        });


        tabs.Find("BowlingOrder").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();

        tabs.Find("BowlingOrder").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {

            addTracker("SET_ORDER", "BOWLING_ORDER", "CLICKED");

            onClickListenerOfTabSwitchButton(playing_eleven_list,2);

        });

    }


    /// <summary>
    /// Next passes the edited lineup to the done callback, which the owner must assign. Earlier
    /// listeners are cleared first.
    /// </summary>
    void renderFooter()
    {

        footer.Find("Next").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();

        footer.Find("Next").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {

        addTracker("SET_ORDER", "DONE", "CLICKED");

            onClickListenerOfDoneButton(playing_eleven_list);

        });

    }


    /// <summary>
    /// Sums the strength of every id in both lineup lists and writes the total to the power label
    /// two levels above this object. The label then pulses green, or red when decreased is true.
    /// For example, batsmen of strength 8 and 6 plus a bowler of 5 show 19.
    /// </summary>
    void renderTeamStars(bool decreased = false)
    {

        int power_value = 0;

        foreach (string player in playing_eleven_list.batsmen)
        {

            PlayerData player_data = players_data_map[player];

            power_value+=player_data.strength;

        }

        
        int bowler_power_value = 0;

        foreach (string player in playing_eleven_list.bowlers)
        {

            PlayerData player_data = players_data_map[player];

            bowler_power_value+=player_data.strength;

        }


        // The power label is found by path from the grandparent, so this object must sit two
        // levels below the node that holds Power/Bg/TotalPower.
        transform.parent.parent.Find("Power/Bg/TotalPower").GetComponent<Text>().text = (power_value+bowler_power_value).ToString();

        Color text_color = GameManager.instance.hexToColor("#60F100");

        if (decreased)
        {

            text_color = GameManager.instance.hexToColor("#FF3500");

        }

        StartCoroutine(toggleTextColor(transform.parent.parent.Find("Power/Bg/TotalPower"), text_color));

    }


    /// <summary>
    /// Sets the label's colour, grows its x and y scale by up to 0.3 times the curve value over 0.2
    /// seconds, shrinks it by the same amount from where the growth ended, and then sets the colour
    /// back to white.
    /// </summary>
    IEnumerator toggleTextColor(Transform text_field, Color color)
    {

        text_field.GetComponent<Text>().color = color;

        float timer = 0;

        float text_anim_time = 0.2f;

        Vector2 old_scale = text_field.localScale;

        Vector2 new_scale = old_scale;

        // The Vector3 converts to a Vector2 here, so only 0.3 on x and on y is used.
        Vector2 required_scale = new Vector3(0.3f, 0.3f, 0.2f);

        while (timer < text_anim_time)
        {

            timer+=Time.deltaTime;

            // For example, from scale 1 with the curve reaching 1, the label grows to 1.3 and the
            // second loop brings it back to 1.
            text_field.localScale = new_scale + required_scale * anim_curve.Evaluate(timer/text_anim_time);

            yield return null;
        }

        timer = 0;

        new_scale = text_field.localScale;

        while (timer < text_anim_time)
        {

            timer+=Time.deltaTime;

            text_field.localScale = new_scale - required_scale * anim_curve.Evaluate(timer/text_anim_time);

            yield return null;
        }

        // White is set only after both loops finish, so the green or red stays visible for the
        // whole pulse.
        text_field.GetComponent<Text>().color = GameManager.instance.hexToColor("#FFFFFF");

    }
}
