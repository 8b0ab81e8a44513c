/*
 * Lets the user build a bowling order by assigning bowlers to overs. renderBowlingOrder stores the
 * player list, the starting order and the id-to-PlayerData map, then builds per-bowler over
 * counts, the bowler cards, the over rows and the Save handler, in that order. Tapping a card sets
 * selected_bowler_id; tapping an over then assigns, replaces or clears its bowler through
 * onOverSelect, with validate enforcing the per-bowler limit and no back-to-back overs.
 * players_overs_map and players_card_map are shared by these steps and must be rebuilt on each
 * render. Save passes the over ids, in panel order, to onClickListenerOfDoneButton once every over
 * has a bowler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class BowlingOrderController : BaseController
{
    public Transform bowler_list_panel;
    public Transform header;
    public Transform footer;
    /// <summary>
    /// An empty string means no bowler is selected; onPlayerSelect and onOverSelect both branch on
    /// this.
    /// </summary>
    public string selected_bowler_id = "";
    public Action<List<string>> onClickListenerOfDoneButton;
    public List<Sprite> player_class_images;
    public Action<List<string>> onClickListenerOfBackButton;
    public Transform overs_list_panel;
    public List<string> players;
    public List<string> bowling_order_data;
    public Dictionary<string,PlayerData> players_data_map;
    /// <summary>
    /// Maps each bowler id to the number of overs currently assigned to them. Ids of empty overs
    /// ("") are counted too when they appear in the starting order.
    /// </summary>
    public Dictionary<string,int> players_overs_map;
    /// <summary>
    /// Maps each bowler id to their visible card, either the star or the local card, so over
    /// changes can refresh that card's count.
    /// </summary>
    public Dictionary<string,Transform> players_card_map;
    public void renderBowlingOrder(List<string> players_list, List<string> bowling_order, Dictionary<string, PlayerData> players_map){
        selected_bowler_id = "";
        header.Find("Text").GetComponent<Text>().text = "BOWLING ORDER";
        gameObject.transform.gameObject.SetActive(true);
        players_data_map = players_map;
        players = players_list;
        bowling_order_data = bowling_order;
        // renderCard uses Dictionary.Add, which throws on a duplicate key, so the map is recreated
        // on each render. This also means players_list must not contain the same id twice.
        players_card_map = new Dictionary<string, Transform>();
        // The over counts must exist before the rows render, because renderCard reads them to show
        // each bowler's count.
        initializePlayersOverMap();
        renderBowlingRows();
        renderOvers();
        renderFooter();
    }
    void renderFooter(){
        footer.Find("Save").GetComponent<Button>().onClick.RemoveAllListeners();
        footer.Find("Save").GetComponent<Button>().onClick.AddListener(() =>{
                if(validateIfAllOverAssigned()){
                    // The list comes from the over panels' current ids, not from
                    // bowling_order_data, so it reflects the user's edits.
                    onClickListenerOfDoneButton(getBowlingOrder());
                }else{
                    GameManager.instance.showToast("Please Assign players to all overs");
                }
            }
        );
    }

    List<string> getBowlingOrder(){
        List<string> order = new List<string>();
        // The order follows the sibling order of overs_list_panel's children, one id per over row.
        foreach(Transform child in overs_list_panel){
            string child_id = child.GetComponent<OverPanelController>().id;
            order.Add(child_id);
        }
        return order;
    }

    /// <summary>
    /// The check returns false if any over row has an empty id. There is no early exit, and a panel
    /// with no children returns true.
    /// </summary>
    bool validateIfAllOverAssigned(){
        var is_assigned = true;
        foreach(Transform child in overs_list_panel){
            if(child.GetComponent<OverPanelController>().id == ""){
                is_assigned = false;
            }
        }
        return is_assigned;
    }

    /// <summary>
    /// Counts how many times each id appears in the starting order. For example, ["a","b","a",""]
    /// gives a:2, b:1 and "":1.
    /// </summary>
    private void initializePlayersOverMap(){
        players_overs_map = new Dictionary<string,int>();
        foreach(string player in bowling_order_data){
            if(players_overs_map.ContainsKey(player)){
                players_overs_map[player]++;
            }else{
                players_overs_map.Add(player,1);
            }
        }
    }

    /// <summary>
    /// Existing rows are reused by index and extra rows are cloned from child 0, so
    /// bowler_list_panel needs at least one child as a template. Every id in players must be a key
    /// in players_data_map, or the lookup throws.
    /// </summary>
    public void renderBowlingRows(){
        var counter = 0;
        foreach(string item in players){
            PlayerData _player = players_data_map[item];
            Transform player_panel = null;
            if(counter< bowler_list_panel.childCount){
                player_panel = bowler_list_panel.GetChild(counter);    
            }else{
                // The clone is parented to bowler_list_panel so it shows in the list.
                player_panel = Instantiate<Transform>(bowler_list_panel.GetChild(0).transform,bowler_list_panel.GetChild(0).transform.position,Quaternion.identity,bowler_list_panel);
            }
            renderCard(player_panel,_player);
            // The first bowler's card button is invoked so the list opens with a bowler already
            // selected.
            if(counter == 0){
                if(_player.type == "STAR"){
                    player_panel.Find("StarPlayerCard").GetComponent<Button>().onClick.Invoke();
                }else{
                    player_panel.Find("LocalPlayerCard").GetComponent<Button>().onClick.Invoke();
                }
            }
            counter++;
        }
        // Rows left over from a longer earlier list are hidden, not destroyed.
        for(int i = counter; i < bowler_list_panel.childCount; i++){
            bowler_list_panel.GetChild(i).gameObject.SetActive(false);
        }
    }
     /// <summary>
     /// Each row holds a star card and a local card, and only the one matching the player's type is
     /// shown. The row's position of these cards matters: onPlayerSelect marks child 0 for star
     /// players and child 1 for the others.
     /// </summary>
     void renderCard(Transform player_panel, PlayerData player){
        player_panel.gameObject.SetActive(true);
        if(player.type == "STAR"){
            player_panel.Find("StarPlayerCard").gameObject.SetActive(true);
            player_panel.Find("LocalPlayerCard").gameObject.SetActive(false);
            players_card_map.Add(player.id, player_panel.Find("StarPlayerCard"));
            var overs = 0;
            if(players_overs_map.ContainsKey(player.id)){
                overs = players_overs_map[player.id];
            }
            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayerBowlingOrderStrip(player,overs);
            // The listener is assigned with =, so a reused row drops its earlier handler. The
            // lambda captures this row and player, selecting the bowler and then showing their
            // details.
            player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().onRowClickListener = (player_id) =>{
               onPlayerSelect(player_id,0,player_panel);
               renderSelectedPlayer(player,false);
            };
            player_panel.Find("StarPlayerCard").Find("Selected").gameObject.SetActive(false);
        }else{
            player_panel.Find("StarPlayerCard").gameObject.SetActive(false);
            player_panel.Find("LocalPlayerCard").gameObject.SetActive(true);
            players_card_map.Add(player.id, player_panel.Find("LocalPlayerCard"));
            var overs = 0;
            if(players_overs_map.ContainsKey(player.id)){
                overs = players_overs_map[player.id];
            }
            player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().renderLocalPlayerBowlingOrderStrip(player,overs);
            player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().onRowClickListener = (player_id) =>{
               onPlayerSelect(player_id,1,player_panel);
               renderSelectedPlayer(player,true);
            };
            player_panel.Find("LocalPlayerCard").Find("Selected").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Star players use the Details panel with portrait, nickname, level, persona badge and stars.
    /// Local players use LocalPlayerDetails, where the image, type, stars and level are hidden.
    /// </summary>
    void renderSelectedPlayer(PlayerData player, bool local_player = false){
        if(!local_player){
            transform.Find("Details").gameObject.SetActive(true);
            transform.Find("LocalPlayerDetails").gameObject.SetActive(false);
            var image_gameobject =transform.Find("Details/PlayerImage");
            image_gameobject.gameObject.SetActive(true);
            image_gameobject.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
            image_gameobject.GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player.image_id);
            var details_gameobject = transform.Find("Details");
            details_gameobject.Find("Name").GetComponent<Text>().text = player.name;
            details_gameobject.Find("NickName").gameObject.SetActive(true);
            details_gameobject.Find("TypeText").gameObject.SetActive(true);
            details_gameobject.Find("ClassText").gameObject.SetActive(true);
            details_gameobject.Find("LevelText").gameObject.SetActive(true);
            details_gameobject.Find("NickName").GetComponent<Text>().text = player.nickname;
            details_gameobject.Find("Power").GetComponent<Text>().text = player.strength +"";
            details_gameobject.Find("Level").GetComponent<Text>().text = player.level +"";
            if(player.classification == "BATSMAN"){
                details_gameobject.Find("Style").GetComponent<Text>().text = player.batting_style ?? "";
            }else{
                details_gameobject.Find("Style").GetComponent<Text>().text = player.bowling_style ?? "";
            }

            // The persona name picks a badge colour and an index into player_class_images, so that
            // list needs at least four sprites. A persona name not listed here hides the Type
            // object.
            if(player.persona.name == "Technical"){
                details_gameobject.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");
                details_gameobject.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
            }else if(player.persona.name == "Powerful"){
                details_gameobject.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");
                details_gameobject.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
            }else if(player.persona.name == "Balanced"){
                details_gameobject.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");
                details_gameobject.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
            }else if(player.persona.name == "Unpredictable"){
                details_gameobject.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");
                details_gameobject.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
            }else{
                details_gameobject.Find("Type").gameObject.SetActive(false);
            }
            var star_gameobject = details_gameobject.Find("StarPanel");
            renderStars(star_gameobject,player.current_star,player.star);
            details_gameobject.Find("Level").GetComponent<Text>().text = player.level +"";
            details_gameobject.Find("Type").gameObject.SetActive(true);
            details_gameobject.Find("StarPanel").gameObject.SetActive(true);
            details_gameobject.Find("Level").gameObject.SetActive(true);
        }else{
             transform.Find("Details").gameObject.SetActive(false);
            transform.Find("LocalPlayerDetails").gameObject.SetActive(true);
            var image_gameobject =transform.Find("LocalPlayerDetails/PlayerImage");
            image_gameobject.GetComponent<Image>().color = GameManager.instance.hexToColor("#000000");
            image_gameobject.gameObject.SetActive(false);
            var details_gameobject = transform.Find("LocalPlayerDetails");
            details_gameobject.Find("Name").GetComponent<Text>().text = player.name;
            details_gameobject.Find("Power").GetComponent<Text>().text = player.strength +"";
            if(player.classification == "BATSMAN"){
                details_gameobject.Find("Style").GetComponent<Text>().text = player.batting_style ?? "";
            }else{
                details_gameobject.Find("Style").GetComponent<Text>().text = player.bowling_style ?? "";
            }
            details_gameobject.Find("Type").gameObject.SetActive(false);
            details_gameobject.Find("StarPanel").gameObject.SetActive(false);
            details_gameobject.Find("Level").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Child i is shown solid white when i is below star_number, partly transparent when below
    /// potential_star, and hidden otherwise. For example, 2 and 4 with five children give two
    /// solid, two faded and one hidden.
    /// </summary>
    void renderStars(Transform star_panel, int star_number, int potential_star){
        
        var i = 0;
        foreach (Transform child in star_panel) {
            if(i<star_number){
                star_panel.GetChild(i).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
                star_panel.GetChild(i).gameObject.SetActive(true);
            }else if(i<potential_star){
                star_panel.GetChild(i).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF65");
                star_panel.GetChild(i).gameObject.SetActive(true);
            }else{
                star_panel.GetChild(i).gameObject.SetActive(false);
            }
            i++;
        }
    }

    void renderOvers(){
        var counter = 0;
        // Entry i of the order is drawn into child i of overs_list_panel, so the panel needs at
        // least as many children as the order has entries. An empty id draws an unassigned over.
        foreach (string item in bowling_order_data) {
            PlayerData data = null;
            if(item != ""){
                data = players_data_map[item];
            } else {
                data = null;
            }
            // counter is declared outside the loop, so the lambda captures the per-row copy temp.
            // Without it, every over would refer to the final counter value.
            var temp = counter;
            overs_list_panel.GetChild(counter).GetComponent<OverPanelController>().renderOver(data,counter+1,false);
            overs_list_panel.GetChild(counter).GetComponent<OverPanelController>().onRowClickListener = (over_number,id) =>{
                onOverSelect(id,overs_list_panel.GetChild(temp),over_number);
            };
            counter++;
        }
    }

    /// <summary>
    /// Selecting the bowler already selected does nothing. Otherwise the previous card loses its
    /// mark, overs held by the new bowler get black text and a Selected marker while the rest get
    /// white text, and the card at childIndex in panel is marked.
    /// </summary>
    void onPlayerSelect(string player_id,int childIndex,Transform panel = null){
        if(selected_bowler_id != player_id){
            if(selected_bowler_id != ""){
                players_card_map[selected_bowler_id].Find("Selected").gameObject.SetActive(false);
            }
            foreach (Transform child in overs_list_panel) {
                if(child.GetComponent<OverPanelController>().id == player_id){
                    child.Find("NamePanel/Text").GetComponent<Text>().color = AppHelper.hexToColor("#000000FF");
                    child.Find("Selected").gameObject.SetActive(true);
                }else{
                    child.Find("NamePanel/Text").GetComponent<Text>().color = AppHelper.hexToColor("#FFFFFFFF");
                    child.Find("Selected").gameObject.SetActive(false);
                }
            }
            panel.GetChild(childIndex).Find("Selected").gameObject.SetActive(true);
            selected_bowler_id = player_id;
        }
    }

    /// <summary>
    /// player_id is the bowler currently on the tapped over, and "" means the over is empty. With
    /// no selection, or when tapping an over of the selected bowler, the over is cleared and that
    /// bowler's count drops by one. Otherwise the selected bowler takes the over if validate allows
    /// it.
    /// </summary>
    void onOverSelect(string player_id, Transform over_panel,int over_number){
        if(selected_bowler_id == ""){
            players_overs_map[player_id] = players_overs_map[player_id] - 1;
            over_panel.GetComponent<OverPanelController>().renderOver(null,over_number,false);
        }else{
            if(selected_bowler_id == player_id){
                players_overs_map[player_id] = players_overs_map[player_id] -1;
                over_panel.GetComponent<OverPanelController>().renderOver(null,over_number,false);
                var overs = 0;
                if(players_overs_map.ContainsKey(player_id)){
                    overs = players_overs_map[player_id];
                }
                var temp = players_card_map[player_id];
                if(players_data_map[player_id].type == "STAR"){
                    temp.GetComponent<StarPlayerCardController>().renderOvers(overs);
                }else{
                    temp.GetComponent<LocalPlayerCardController>().renderOvers(overs);
                }

            }else{
                if(validate(selected_bowler_id,over_panel,over_number)){
                    var player_data = players_data_map[selected_bowler_id];
                    // The selected bowler gains one over and any previous holder loses one, so the
                    // counts in the map always add up to the number of assigned overs.
                    if(players_overs_map.ContainsKey(selected_bowler_id)){
                        players_overs_map[selected_bowler_id] = players_overs_map[selected_bowler_id] + 1;
                    }else{
                        players_overs_map.Add(selected_bowler_id,1);
                    }
                    if(player_id != ""){
                        players_overs_map[player_id] = players_overs_map[player_id] - 1;
                    }
                    over_panel.GetComponent<OverPanelController>().renderOver(player_data,over_number,true);
                    var overs = 0;
                    if(players_overs_map.ContainsKey(selected_bowler_id)){
                        overs = players_overs_map[selected_bowler_id];
                    }
                    // Only the newly assigned bowler's card is refreshed here; the previous
                    // holder's count changes only in the map.
                    var temp = players_card_map[selected_bowler_id];
                    if(player_data.type == "STAR"){
                        temp.GetComponent<StarPlayerCardController>().renderOvers(overs);
                    }else{
                        temp.GetComponent<LocalPlayerCardController>().renderOvers(overs);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A bowler with no entry in players_overs_map passes, since they hold no overs that could
    /// neighbour this one. A bowler who already has 4 overs is rejected, because the check is count
    /// &gt; 3.
    /// </summary>
    bool validate(string player_id,Transform over_panel,int over_number){
        if(!players_overs_map.ContainsKey(player_id)){
            return true;
        }else{
            if(players_overs_map[player_id] > 3){
                GameManager.instance.showToast("You can only assign 4 overs to 1 bowler");
                return false;
            }
            // Neighbours are found by sibling index. Over 1 skips the previous check and over 20
            // skips the next one, so this assumes 20 rows whose over_number matches their
            // position. For example, a bowler holding over 4 cannot take over 5.
            if(over_number != 1 &&  overs_list_panel.GetChild(over_panel.GetSiblingIndex() - 1).GetComponent<OverPanelController>().id == player_id){
                GameManager.instance.showToast("Consecutive overs cannot be assigned");
                return false;
            }
            if(over_number != 20 &&  overs_list_panel.GetChild(over_panel.GetSiblingIndex() + 1).GetComponent<OverPanelController>().id == player_id){
                GameManager.instance.showToast("Consecutive overs cannot be assigned");
                return false;
            }
            return true;
        }        
    }
}
