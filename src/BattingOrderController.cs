/*
 * Runs the batting order screen. renderBattingOrder keeps references to the caller's order list
 * and player map, fills the existing rows under content in list order, wires Save, and registers a
 * drag-complete handler that renumbers rows. Two players swap places through two taps: the first
 * tap marks a row, and the second re-renders both rows with each other's player and swaps their
 * player_ids in batting_order_list. That list is the caller's own object, so the caller sees the
 * swaps. Save does not read that list, though; it rebuilds the order from the cards visible in
 * each row, so both drags and swaps are reflected. Info buttons show the player's details in the
 * middle panel.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Firebase.Analytics;

public class BattingOrderController : BaseController
{
  /// <summary>
  /// Together with a null selected_instance, an empty string means no row is waiting for a second
  /// tap.
  /// </summary>
  public string selected_player_id = "";
  public List<BattingOrder> batting_order_list;
  public Transform content;

  /// <summary>
  /// Must be assigned before Save is pressed. It receives the order read back from the row cards.
  /// </summary>
  public Action<List<BattingOrder>> onClickListenerOfDoneButton;
  public Action<List<BattingOrder>> onClickListenerOfBackButton;
  public Transform header;
  /// <summary>
  /// Indexed by persona in renderSelectedPlayer (0 Unpredictable, 1 Powerful, 2 Balanced, 3
  /// Technical), so it needs at least four sprites.
  /// </summary>
  public List<Sprite> player_class_images;
  public Transform footer;
  Dictionary<string, PlayerData> players_data_map;
  public Transform selected_instance;

  /// <summary>
  /// Replaces, not adds to, the dragger's completion handler. After a drag, rows are renumbered 1,
  /// 2, 3… by their current sibling order, and the layout is rebuilt immediately so positions
  /// update in the same frame.
  /// </summary>
  void resetPosition()
  {
    Action position_resetter = ()=>{
      int index = 1;
      Transform content = transform.Find("LeftPanel/BattingOrderPanel/ViewPort/Content");
      foreach(Transform player in content)
      {
        player.Find("Position/Text").GetComponent<Text>().text = index.ToString();
        index ++;
      }
      LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
    };

    GameManager.instance.ui_camera.GetComponent<UIElementDragger2>().onDragComplete = position_resetter;
  }

  /// <summary>
  /// The list and map are stored by reference, so swaps made later in onPlayerSelectDeselect change
  /// the caller's list.
  /// </summary>
  public void renderBattingOrder(List<BattingOrder> batting_order, Dictionary<string, PlayerData> players_map)
  {
    header.Find("Text").GetComponent<Text>().text = "BATTING ORDER";
    transform.gameObject.SetActive(true);
    batting_order_list = batting_order;
    players_data_map = players_map;
    renderBattingRows();
    renderFooter();
    resetPosition();
  }

  void renderFooter()
  {
    // Clearing listeners first keeps repeated renders from stacking several Save handlers, each of
    // which would fire the callback.
    footer.Find("Save").GetComponent<Button>().onClick.RemoveAllListeners();
    footer.Find("Save").GetComponent<Button>().onClick.AddListener(()=>{
      onClickListenerOfDoneButton(getBattlingList());
    });
  }

  /// <summary>
  /// The i-th entry goes into the i-th existing child of content. There must be at least as many
  /// children as entries, any extra children are left as they are, and every player_id must be a
  /// key in the map.
  /// </summary>
  public void renderBattingRows()
  {
    int count = 0;
    int position = 1;
    foreach(BattingOrder batting_order in batting_order_list)
    {
      PlayerData player = players_data_map[batting_order.player_id];
      Transform player_panel = content.GetChild(count);
      player_panel.Find("Position/Text").GetComponent<Text>().text = position.ToString();
      this.renderCard(player_panel, player);
      count ++;
      position ++;
    }
  }

  /// <summary>
  /// A type of "STAR" shows the star card and any other type shows the local card. The row click
  /// passes child index 0 or 1, which assumes StarPlayerCard is the row's first child and
  /// LocalPlayerCard its second, as onPlayerSelectDeselect relies on GetChild.
  /// </summary>
  void renderCard(Transform player_panel, PlayerData player)
  {
    if(player.type == "STAR")
    {
      player_panel.Find("StarPlayerCard").gameObject.SetActive(true);
      player_panel.Find("LocalPlayerCard").gameObject.SetActive(false);
      player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().is_in_batting_order = true;
      player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayerBattingOrderStrip(player);
      player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().onRowClickListener = (player_id) => {
        onPlayerSelectDeselect(player_panel, player_id, 0);
      };
      player_panel.Find("StarPlayerCard/Info").GetComponent<Button>().onClick.AddListener(()=>{
        renderSelectedPlayer(player);
      });
    }
    else
    {
      player_panel.Find("StarPlayerCard").gameObject.SetActive(false);
      player_panel.Find("LocalPlayerCard").gameObject.SetActive(true);
      player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().renderLocalPlayerBattingOrderStrip(player);
      player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().onRowClickListener = (player_id) => {
        onPlayerSelectDeselect(player_panel, player_id, 1);
      };

      player_panel.Find("LocalPlayerCard/Info").GetComponent<Button>().onClick.AddListener(()=>{
        Debug.Log("chaala");
        renderSelectedPlayer(player, true);
      });
    }
    
  }

  /// <summary>
  /// The first tap shows the Selected overlay without its Bg and remembers the row and player. The
  /// second tap swaps the two players. Tapping the same row twice re-renders it with the same
  /// player, finds only one matching entry so the list is unchanged, and clears the selection,
  /// which acts as a deselect.
  /// </summary>
  void onPlayerSelectDeselect(Transform player_panel, string player_id, int childIndex)
  {
    if(selected_instance==null && selected_player_id=="")
    {
      player_panel.GetChild(childIndex).Find("Selected").gameObject.SetActive(true);
      player_panel.GetChild(childIndex).Find("Selected/Bg").gameObject.SetActive(false);
      selected_instance = player_panel;
      selected_player_id = player_id; 
    }
    else
    {
      PlayerData new_position_player = players_data_map[player_id];
      PlayerData old_position_player = players_data_map[selected_player_id];
      // The rows swap on screen by rendering each one with the other row's player.
      renderCard(selected_instance, new_position_player);
      renderCard(player_panel, old_position_player);

      int index = 0;
      int temp_first_index = -1;
      // The first matching entry's index is kept and the second match swaps player_ids with it,
      // while positions stay fixed. For example, [A,B,C] with A selected and C tapped saves index
      // 0 at A, swaps at C, and gives [C,B,A].
      foreach(BattingOrder batting_order in batting_order_list)
      {
        if(batting_order.player_id == player_id || batting_order.player_id == selected_player_id)
        {
          if(temp_first_index >= 0)
          {
            // This local shadows the field of the same name; the field is cleared after the loop.
            string selected_player_id = batting_order_list[ temp_first_index ].player_id;
            batting_order_list[ temp_first_index ].player_id = batting_order.player_id;
            batting_order.player_id = selected_player_id;
          }
          else
          {
            temp_first_index = index;
          }
        }
        index ++;
      }

      // Both rows' overlays are hidden and the selection is cleared, so the next tap starts a new
      // swap.
      player_panel.GetChild(childIndex).Find("Selected").gameObject.SetActive(false);
      selected_instance.GetChild(childIndex).Find("Selected").gameObject.SetActive(false);

      selected_instance.GetChild(childIndex).Find("Selected/Bg").gameObject.SetActive(false);
      player_panel.GetChild(childIndex).Find("Selected/Bg").gameObject.SetActive(false);

      selected_instance = null;
      selected_player_id = "";
    }
  }

  /// <summary>
  /// Builds a new list from the active card in each row, in sibling order. position counts every
  /// child, including rows with neither card active, so positions can skip. For example, rows star,
  /// none, local give positions 1 and 3.
  /// </summary>
  List<BattingOrder> getBattlingList()
  {
    List<BattingOrder> batting_order_list = new List<BattingOrder>();
    int position = 1;
    foreach(Transform player_panel in content)
    {
      Debug.Log(player_panel.Find("StarPlayerCard").gameObject.activeInHierarchy);
      BattingOrder batting_order = new BattingOrder();
      if(player_panel.Find("StarPlayerCard").gameObject.activeInHierarchy)
      {
        batting_order.player_id = player_panel.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().id;
        batting_order.position = position;
        batting_order_list.Add(batting_order);
      }
      else if(player_panel.Find("LocalPlayerCard").gameObject.activeInHierarchy)
      {
        batting_order.player_id = player_panel.Find("LocalPlayerCard").GetComponent<LocalPlayerCardController>().id;
        batting_order.position = position;
        batting_order_list.Add(batting_order);
      }
      position ++;
    }
    return batting_order_list;
  }

  /// <summary>
  /// Star players use the Details layout with image, nickname, level, persona badge and stars.
  /// Local players use LocalPlayerDetails with only name, power and style, and its image, type,
  /// stars and level are hidden.
  /// </summary>
  void renderSelectedPlayer(PlayerData player, bool local_player = false)
  {
    transform.Find("MidPanel/SelectedPlayer").gameObject.SetActive(true);
    
    if(!local_player)
    {
      transform.Find("MidPanel/SelectedPlayer/Content/Details").gameObject.SetActive(true);
      transform.Find("MidPanel/SelectedPlayer/Content/LocalPlayerDetails").gameObject.SetActive(false);
      transform.Find("MidPanel/SelectedPlayer").gameObject.SetActive(true);
      Transform player_image_panel = transform.Find("MidPanel/SelectedPlayer/Content/Details/PlayerImage");
      player_image_panel.gameObject.SetActive(true);
      player_image_panel.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
      player_image_panel.GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player.image_id);
      Transform details = transform.Find("MidPanel/SelectedPlayer/Content/Details");
      details.Find("Name").GetComponent<Text>().text = player.name;
      details.Find("NickName").gameObject.SetActive(true);
      details.Find("TypeText").gameObject.SetActive(true);
      details.Find("ClassText").gameObject.SetActive(true);
      details.Find("LevelText").gameObject.SetActive(true);
      details.Find("NickName").GetComponent<Text>().text = player.nickname;
      details.Find("Power").GetComponent<Text>().text = player.strength.ToString();
      details.Find("Level").GetComponent<Text>().text = player.level.ToString();
      // BATSMAN shows the batting style and any other classification shows the bowling style; a
      // null style is shown as empty text.
      if(player.classification == "BATSMAN")
      {
        details.Find("Style").GetComponent<Text>().text = player.batting_style ?? "";    
      }
      else
      {
        details.Find("Style").GetComponent<Text>().text = player.bowling_style ?? "";
      }
      
      // The persona name is matched exactly to choose the badge colour and an icon from
      // player_class_images.
      if(player.persona.name == "Technical")
      {
        details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");
        details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
      }
      else if(player.persona.name == "Powerful")
      {
        details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");
        details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
      }
      else if(player.persona.name == "Balanced")
      {
        details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");
        details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
      }
      else if(player.persona.name == "Unpredictable")
      {
        details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");
        details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
      }
      else
      {
        details.Find("Type").gameObject.SetActive(false);
      }
      
      // current_star stars are drawn full and the rest, up to star, are drawn faded.
      renderStars(details.Find("StarPanel"), player.current_star, player.star);
      details.Find("Level").GetComponent<Text>().text = player.level.ToString();
      details.Find("Type").gameObject.SetActive(true);
      details.Find("StarPanel").gameObject.SetActive(true);
      details.Find("Level").gameObject.SetActive(true);
    }
    else
    {
      transform.Find("MidPanel/SelectedPlayer").gameObject.SetActive(true);
      transform.Find("MidPanel/SelectedPlayer/Content/Details").gameObject.SetActive(false);
      transform.Find("MidPanel/SelectedPlayer/Content/LocalPlayerDetails").gameObject.SetActive(true);
      Transform player_image_panel = transform.Find("MidPanel/SelectedPlayer/Content/LocalPlayerDetails/PlayerImage");
      player_image_panel.GetComponent<Image>().color = GameManager.instance.hexToColor("#000000");
      player_image_panel.gameObject.SetActive(false);
      Transform details = transform.Find("MidPanel/SelectedPlayer/Content/LocalPlayerDetails");
      details.Find("Name").GetComponent<Text>().text = player.name;
      details.Find("Power").GetComponent<Text>().text = player.strength.ToString();
      if(player.classification == "BATSMAN")
      {
        details.Find("Style").GetComponent<Text>().text = player.batting_style ?? "";
      }
      else
      {
        details.Find("Style").GetComponent<Text>().text = player.bowling_style ?? "";
      }
      details.Find("Type").gameObject.SetActive(false);
      details.Find("StarPanel").gameObject.SetActive(false);
      details.Find("Level").gameObject.SetActive(false);
    }

  }

  /// <summary>
  /// Stars below star_number are shown, those below potential_star are shown faded, and the rest
  /// are hidden. For example, 2 and 4 give two shown, two faded and the rest hidden. Shown stars get
  /// their full colour back.
  /// </summary>
  void renderStars(Transform star_panel, int star_number, int potential_star)
  {
    int star_index = 0;
    // star is not used; each child is reached by index through GetChild, in the same order as the
    // foreach.
    foreach(Transform star in star_panel)
    {
      if(star_index < star_number)
      {
        star_panel.GetChild(star_index).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
        star_panel.GetChild(star_index).gameObject.SetActive(true);
      }
      else if(star_index < potential_star)
      {
        star_panel.GetChild(star_index).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF65");
        star_panel.GetChild(star_index).gameObject.SetActive(true);
      }
      else
      {
        star_panel.GetChild( star_index ).gameObject.SetActive(false);
      }
        star_index ++;
    }
  }
  
}
