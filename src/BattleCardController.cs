/*
 * Fills a player detail card from a PlayerData, or from the match's copy of that player when
 * opened during a match. renderBattleCard is the only entry point and writes directly into named
 * child objects, so the prefab hierarchy must match the Find paths. Star players get a nickname,
 * stars, a class badge and, in a match, trait boosts. Other players have those parts hidden.
 * Outside a match the batting and bowling skill values are filled. Locked players get their traits
 * listed in the details panel. The close button hides the card and, for match cards, restores the
 * play area.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCardController : MonoBehaviour
{
    public string player_id;
    public PlayerData current_player;
    public Transform match_client;
    public Transform match_panel;
    /// <summary>
    /// is_from_match decides whether data comes from the match and whether play-area and boost
    /// panels are touched; is_locked_player suppresses the LOCAL and STAR styling branches and adds
    /// the trait list at the end.
    /// </summary>
    public void renderBattleCard(PlayerData player, bool is_from_match , bool is_locked_player = false){
        // The argument becomes the held player, so a reused card shows the requested player.
        current_player = player;
        if(current_player != null){
            player_id = current_player.id;
        }else{
            player_id = player.id;
        }
        // In a match the play area is hidden with argument 0 and the close handler later passes 1.
        // The player is then looked up again by id in the match data, so the card shows the
        // match's version of that player rather than the object passed in.
        if(is_from_match){
            player_id = player.id;
            match_panel.GetComponent<MatchUIController>().hideOrShowPlayArea(0,true);
            current_player = match_client.GetComponent<MatchClient>().match_data.match.returnPlayerByID(player_id);
        }
        // Image colour tints the sprite, so black makes an unlocked LOCAL player's portrait appear
        // as a dark shape. All other cases use white, which leaves the sprite as drawn.
        if(!is_locked_player && current_player.type.ToUpper() == "LOCAL"){
            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(current_player.image_id);
            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerImage").GetComponent<Image>().color = AppHelper.hexToColor("000000FF");
        }else{
             transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(current_player.image_id);
             transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerImage").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFFFF");
        }
        // type, name and classification are compared after ToUpper, so those checks ignore case.
        transform.Find("BG/PlayerDetails/PlayerName").GetComponent<Text>().text = current_player.name.ToUpper();
        if(!is_locked_player && current_player.type.ToUpper() == "STAR"){
            transform.Find("BG/PlayerDetails/PlayerName/PlayerNickName").GetComponent<Text>().text = "\"" + current_player.nickname + "\"";
            transform.Find("BG/PlayerDetails/PlayerName/PlayerNickName").gameObject.SetActive(true);
            // All five stars are switched on first, so a card reused from a player with fewer
            // stars does not keep hidden slots.
            for(int i=1;i<=5;i++){
                transform.Find("BG/PlayerDetails/StarPanel/Star" + i).gameObject.SetActive(true);
            }
            int temp= 1;
            // temp ends one past current_star and the next loop hides from there up to 5. For
            // example, current_star 3 colours Star1 to Star3 white and hides Star4 and Star5.
            for(temp = 1;temp<=current_player.current_star;temp++){
                transform.Find("BG/PlayerDetails/StarPanel/Star"+temp).GetComponent<Image>().color = AppHelper.hexToColor("FFFFFFFF");
            }
            for(int i=temp;i<=5;i++){
                transform.Find("BG/PlayerDetails/StarPanel/Star" + i).gameObject.SetActive(false);
            }
            transform.Find("BG/PlayerDetails/StarPanel").gameObject.SetActive(true);

            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerClass").GetComponent<Image>().color = current_player.getRpsColor();
            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerClass/Image").GetComponent<Image>().sprite = current_player.getRpsIcon();
            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerClass").gameObject.SetActive(true);
            int temp2 = 1;
            if(is_from_match){
                // Only traits whose type is not LOCKED take a slot, and temp2 counts the filled
                // slots from 1, so slot numbers stay contiguous even when locked traits are
                // skipped.
                foreach(TraitsData normal_data in current_player.passive_abilities){
                    if(normal_data.type.ToUpper() != "LOCKED"){
                        transform.Find("BG/Boosts/EABoosts/BoostType"+temp2+"/TitleandModifier").GetComponent<Text>().text = normal_data.title.ToUpper()+ " : <color=yellow>" + normal_data.performance_modifier + "%</color>";
                        transform.Find("BG/Boosts/EABoosts/BoostType"+temp2+"/TitleandModifier").gameObject.SetActive(true);
                        transform.Find("BG/Boosts/EABoosts/BoostType"+temp2 +"/Description").GetComponent<Text>().text = normal_data.triggered_when.ToUpper();
                        transform.Find("BG/Boosts/EABoosts/BoostType"+temp2 +"/Description").gameObject.SetActive(true);
                        transform.Find("BG/Boosts/EABoosts/BoostType"+temp2 +"/Image").GetComponent<Image>().sprite = GameManager.instance.getEaIcon(normal_data.title);
                        transform.Find("BG/Boosts/EABoosts/BoostType"+temp2).gameObject.SetActive(true);
                        temp2+=1;
                    }
                }
                // temp2 equal to 2 means exactly one trait was shown, so the second slot is hidden
                // instead of keeping content from an earlier render.
                if(temp2==2){
                    transform.Find("BG/Boosts/EABoosts/BoostType"+temp2 ).gameObject.SetActive(false);
                }
                transform.Find("BG/Boosts/EABoosts").gameObject.SetActive(true);
                transform.Find("BG/Boosts/Text").gameObject.SetActive(false);
            } 
        }else{
            transform.Find("BG/PlayerDetails/PlayerName/PlayerNickName").gameObject.SetActive(false);
            transform.Find("BG/PlayerDetails/StarPanel").gameObject.SetActive(false);
            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerClass").gameObject.SetActive(false);
            // Non-star or locked players in a match show the plain Text in place of the boost
            // list.
            if(is_from_match){
                transform.Find("BG/Boosts/EABoosts").gameObject.SetActive(false);
                transform.Find("BG/Boosts/Text").gameObject.SetActive(true);
            }
        }
        transform.Find("BG/PlayerDetails/Ability").GetComponent<Text>().text = current_player.strength + " <size=15>PWR</size>";
        // Batsmen show their batting style; every other classification shows the bowling style.
        if(current_player.classification.ToUpper() == "BATSMAN"){
            transform.Find("BG/PlayerDetails/Type").GetComponent<Text>().text = current_player.batting_style;
        }else{
            transform.Find("BG/PlayerDetails/Type").GetComponent<Text>().text = current_player.bowling_style;
        }
        // The card is reused, so old handlers are removed first. Otherwise each render would add
        // another close handler holding its own is_from_match value.
        transform.Find("BG/Header/Close").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("BG/Header/Close").GetComponent<Button>().onClick.AddListener(() =>{
            if(is_from_match){
                match_panel.GetComponent<MatchUIController>().hideOrShowPlayArea(1,true);
            }
            gameObject.transform.gameObject.SetActive(false);
        });
        // The basic skill lists are filled only outside a match and only for unlocked players.
        // Each value is turned into text by concatenation with an empty string.
        if(!is_from_match && !is_locked_player){
                var batting_list_gameobject = transform.Find("BG/DetailsPanel/ViewPort/Boosts/BattingSkillsBasic").transform;
                batting_list_gameobject.gameObject.SetActive(true);
                batting_list_gameobject.Find("BasicSkill1/Title/Value").GetComponent<Text>().text = current_player.player_abilities.batting.attack_vs_fast_bowlers + "";
                batting_list_gameobject.Find("BasicSkill2/Title/Value").GetComponent<Text>().text = current_player.player_abilities.batting.defence_vs_fast_bowlers + "";
                batting_list_gameobject.Find("BasicSkill3/Title/Value").GetComponent<Text>().text = current_player.player_abilities.batting.attack_vs_spin_bowlers + "";
                batting_list_gameobject.Find("BasicSkill4/Title/Value").GetComponent<Text>().text = current_player.player_abilities.batting.defence_vs_spin_bowlers + "";
                var bowling_list_gameobject = transform.Find("BG/DetailsPanel/ViewPort/Boosts/BowlingSkillsBasic").transform;
                bowling_list_gameobject.gameObject.SetActive(true);
                bowling_list_gameobject.Find("BasicSkill1/Title/Value").GetComponent<Text>().text = current_player.player_abilities.bowling.attack_vs_rhb + "";
                bowling_list_gameobject.Find("BasicSkill2/Title/Value").GetComponent<Text>().text = current_player.player_abilities.bowling.defence_vs_rhb + "";
                bowling_list_gameobject.Find("BasicSkill3/Title/Value").GetComponent<Text>().text = current_player.player_abilities.bowling.attack_vs_lhb + "";
                bowling_list_gameobject.Find("BasicSkill4/Title/Value").GetComponent<Text>().text = current_player.player_abilities.bowling.defence_vs_lhb + "";
        }
        if(is_locked_player){
            // This writes the persona name into type on the held player object, so later reads of
            // type on that object see the persona name.
            current_player.type = current_player.persona.name;
            transform.Find("BG/PlayerDetails/PlayerImage/ImageMask/Image/PlayerClass").gameObject.SetActive(true);
            transform.Find("BG/PlayerDetails/PlayerName/PlayerNickName").GetComponent<Text>().text = "\"" + current_player.nickname + "\"";
            var temp2 = 1;
            // Every passive ability is listed here, including LOCKED ones, in the details panel's
            // own BoostType slots numbered from 1.
            foreach (var trait in current_player.passive_abilities)
            {
                transform.Find("BG/DetailsPanel/ViewPort/Boosts/EABoosts/BoostType"+temp2+"/TitleandModifier").GetComponent<Text>().text = trait.title.ToUpper()+ " : <color=yellow>" + trait.performance_modifier + "%</color>";
                transform.Find("BG/DetailsPanel/ViewPort/Boosts/EABoosts/BoostType"+temp2+"/TitleandModifier").gameObject.SetActive(true);
                transform.Find("BG/DetailsPanel/ViewPort/Boosts/EABoosts/BoostType"+temp2 +"/Description").GetComponent<Text>().text = trait.triggered_when.ToUpper();
                transform.Find("BG/DetailsPanel/ViewPort/Boosts/EABoosts/BoostType"+temp2 +"/Description").gameObject.SetActive(true);
                transform.Find("BG/DetailsPanel/ViewPort/Boosts/EABoosts/BoostType"+temp2).gameObject.SetActive(true);
                temp2+=1;
            }
            transform.Find("BG/DetailsPanel/ViewPort/Boosts/EABoosts").gameObject.SetActive(true);
        }
    }
    
}
