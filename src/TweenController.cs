/*
 * Animates a card flying upward and shrinking over an overlay panel. MoveAbility reparents the
 * card under TopPanel, shows the Panel of the parent panel's first child and starts a
 * PositionChange coroutine. Several can run at once; active_moves counts them so the Panel hides
 * only when the last one ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweenController : BaseController {
    public static TweenController instance ;
    public Transform popup_canvas_tc;
    public AnimationCurve scale_ability;
    public AnimationCurve move_ability;
    public float anim_time;
    [HideInInspector]
    public Transform initial_position_prefab;
    [HideInInspector]
    public Transform end_position_prefab;
    Vector3 ip;
    int active_moves;
    public void MoveAbility(Transform initial_position_given, Transform end_position_given){
        popup_canvas_tc = GameManager.instance.parent_panel;
        popup_canvas_tc.GetChild(0).Find("Panel").gameObject.SetActive(true);
        initial_position_prefab = initial_position_given;
        end_position_prefab = end_position_given;
        initial_position_prefab.SetParent(popup_canvas_tc.GetChild(0).GetChild(0).Find("TopPanel"));
        initial_position_prefab.gameObject.SetActive(true);
        StartCoroutine(PositionChange());
    }
    IEnumerator PositionChange(){
        float timer = 0f;
        // The card and end position are read before the first yield, so a later MoveAbility call
        // that replaces initial_position_prefab does not disturb this run.
        Transform card = initial_position_prefab;
        active_moves++;
        Vector3 initial_position = ip = initial_position_prefab.GetComponent<RectTransform>().anchoredPosition;
        Vector3 pos = initial_position;
        Vector3 end_position = end_position_prefab.GetComponent<RectTransform>().localPosition;
        end_position.y = -1000;
        Vector3 initial_scale = initial_position_prefab.GetComponent<RectTransform>().localScale;
        Vector3 final_scale = new Vector3(0.5f,0.5f,1f);
        while(timer < anim_time){
            timer+=Time.deltaTime;
            // With end y fixed at -1000, pos.y is the start plus 1000 times the curve value, so a
            // curve value of 0.5 lifts the card 500 units; x keeps its start value.
            pos.y = initial_position.y-end_position.y*move_ability.Evaluate(timer/anim_time);
            // Scale shrinks by 0.5 per unit of curve value on x and y and by 1 on z, so a scale of
            // 1 at a curve value of 1 becomes (0.5, 0.5, 0).
            card.GetComponent<RectTransform>().localScale = initial_scale-final_scale*scale_ability.Evaluate(timer/anim_time);
            card.GetComponent<RectTransform>().anchoredPosition = pos;
            yield return null;
        }
        card.gameObject.SetActive(false);
        active_moves--;
        if(active_moves <= 0){
            active_moves = 0;
            popup_canvas_tc.GetChild(0).Find("Panel").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Disabling stops the moves under way, so none of them is counted any more.
    /// </summary>
    void OnDisable(){
        active_moves = 0;
    }
}
