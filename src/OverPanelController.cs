/*
 * Renders one over row in a bowling list. It first resets every badge, then shows either an empty
 * slot or the assigned player's bowling style, name, portrait and highlight. Finally it wires the
 * row's button to report the over number and player id to onRowClickListener.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class OverPanelController : BaseController {
    public string id;
    public int over;
    public Action<int, string> onRowClickListener;
    public  void renderOver(PlayerData player = null, int over_number = -1, bool highlight = false) {
        // Every badge and the name colour are reset first, so a reused row keeps nothing from an
        // earlier render; only the branch below turns back on what applies.
        transform.Find("Unassigned").gameObject.SetActive(false);
        transform.Find("Fast").gameObject.SetActive(false);
        transform.Find("Spin").gameObject.SetActive(false);
        transform.Find("Selected").gameObject.SetActive(false);
        transform.Find("NamePanel/Text").GetComponent<Text>().color = AppHelper.hexToColor("#FFFFFFFF");
        // A null player renders an empty slot: id becomes the empty string and the portrait gets
        // alpha 00, which makes it fully transparent.
        if(player == null) {
            id = "";
            over = over_number;
            transform.Find("Unassigned").gameObject.SetActive(true);
            transform.Find("NamePanel/Text").GetComponent<Text>().text = "";
            transform.Find("OverNumber/Text").GetComponent<Text>().text = "" + over_number;
            transform.Find("Player/Image").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFF00");
        } else {
            id = player.id;
            over = over_number;
            // The comparison goes through ToUpper, so case doesn't matter, and any style other
            // than FAST, including an empty one, shows the Spin badge.
            if(player.bowling_style.ToUpper() == "FAST") {
                transform.Find("Fast").gameObject.SetActive(true);
            } else {
                transform.Find("Spin").gameObject.SetActive(true);
            }
            transform.Find("NamePanel/Text").GetComponent<Text>().text = AppHelper.truncatePlayerNameWithoutSpace(player.name, 10);
            // Only STAR players get their own bust; every other player shares bust image 1, tinted
            // near-black.
            if(player.type.ToUpper() == "STAR") {
                transform.Find("Player/Image").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(player.image_id);
                transform.Find("Player/Image").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");
            } else {
                transform.Find("Player/Image").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(1);
                transform.Find("Player/Image").GetComponent<Image>().color = AppHelper.hexToColor("#1A1A1AFF");
            }
            // Highlight is checked only in this branch, so it has no effect on an empty slot; here
            // it adds the Selected frame and turns the name black, since it was reset to white
            // above.
            if(highlight) {
                transform.Find("Selected").gameObject.SetActive(true);
                transform.Find("NamePanel/Text").GetComponent<Text>().color = AppHelper.hexToColor("#000000FF");
            }
            transform.Find("OverNumber/Text").GetComponent<Text>().text = "" + over_number;
        }
        // Listeners are cleared so repeated renders don't stack handlers; the lambda reads over
        // and id when clicked, so it reports whatever the latest render stored.
        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() => {
            onRowClickListener(over, id);
        });
    }
}
