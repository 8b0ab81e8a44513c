/*
 * Shows a training-upgrade celebration for one player, with before/after ability values, the
 * portrait and particle effects tinted to the player's type colour. The effects live under
 * GameManager.instance.game_asset and the music on ortho_map, so the start call changes shared
 * scene state. exitAnimation puts that state back when the panel's own Button is clicked.
 * current_player, previous_ability, points_anim_data and show_training_points_increase must be set
 * before startPlayerTrainAnimation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTrainingAnimationController : MonoBehaviour
{
    public PlayerData current_player;
    /// <summary>
    /// -1 is the starting value. startPlayerTrainAnimation compares this field with
    /// current_player.strength to decide whether the before/after boxes appear.
    /// </summary>
    public int previous_ability = -1;

    public TrainingUpgradeAnimData points_anim_data;

    public System.Action on_close;

    public bool show_training_points_increase = false;

    public void startPlayerTrainAnimation()
    {
        // Background audio is dimmed while the celebration plays; exitAnimation sets it back to
        // 0.7.
        GameManager.instance.ortho_map.GetComponent<AudioSource>().volume = 0.1f;

        transform.Find("AbilityContainer2/Ability").GetComponent<Text>().text = "" + current_player.strength;
        transform.Find("AbilityContainer/Ability").GetComponent<Text>().text = "" + previous_ability;

        transform.Find("PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(current_player.image_id);

        Color persona_color = AppHelper.getPlayerTypeColor(current_player.image_id);
        setAnimationcolor(persona_color);

        // An unchanged value hides both ability boxes, their backgrounds and the arrow. Any
        // difference turns them all on again, which matters because the same panel is reused
        // between calls.
        if (current_player.strength == previous_ability)
        {
            transform.Find("AbilityPlaceHolderBg2").gameObject.SetActive(false);
            transform.Find("AbilityPlaceHolderBg").gameObject.SetActive(false);
            transform.Find("AbilityContainer2").gameObject.SetActive(false);
            transform.Find("AbilityContainer").gameObject.SetActive(false);
            transform.Find("Arrow").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("AbilityContainer2").gameObject.SetActive(true);
            transform.Find("AbilityContainer").gameObject.SetActive(true);
            transform.Find("AbilityPlaceHolderBg2").gameObject.SetActive(true);
            transform.Find("AbilityPlaceHolderBg").gameObject.SetActive(true);
            transform.Find("Arrow").gameObject.SetActive(true);
        }

        if(show_training_points_increase)
        {
            // Fill values are shares of max_points. For example, previous 30, current 45 and max
            // 60 give a start of 0.5 and an end of 0.75.
            float initial_fill_amount = (float)points_anim_data.previous_points / (float)points_anim_data.max_points;
            float final_fill_amount = (float)points_anim_data.current_points / (float)points_anim_data.max_points;
            transform.Find("Bar/Bar2").GetComponent<Image>().fillAmount = initial_fill_amount;
            StartCoroutine(increaseBar(transform.Find("Bar/Bar2"),initial_fill_amount, final_fill_amount));
        }

        StartCoroutine(upgradeAnimation());

        // Clearing first leaves exactly one close handler however often the animation is started.
        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(()=>
        {
            exitAnimation();
        });
    }

    /// <summary>
    /// Turns on the player effect, then the confetti after 1.8 seconds. Deactivating this object in
    /// exitAnimation stops the coroutine, so closing early keeps the confetti off.
    /// </summary>
    IEnumerator upgradeAnimation()
    {
        GameManager.instance.game_asset.Find("PlayerAnim").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.8f);
        GameManager.instance.game_asset.Find("Confetti_03").gameObject.SetActive(true);
    }

    /// <summary>
    /// Linear fill: each frame sets start + (end − start) × timer / anim_time. From 0.5 to 0.75
    /// over 1 s, the bar reads 0.625 after half a second, and the loop ends on the first frame
    /// where timer reaches anim_time.
    /// </summary>
    IEnumerator increaseBar(Transform bar, float inital_value, float final_value, float anim_time = 1.0f)
    {
        float timer = 0;
        while(timer < anim_time)
        {
            timer += Time.deltaTime;
            bar.GetComponent<Image>().fillAmount = inital_value + (final_value - inital_value) * (timer * (1.0f/anim_time));
            yield return null;
        }
    }

    /// <summary>
    /// ParticleSystem.MainModule is a struct whose setters write into its particle system, so
    /// assigning startColor on these local copies recolours the live effects.
    /// </summary>
    void setAnimationcolor(Color color)
    {
        Transform anime_panel = GameManager.instance.game_asset.Find("PlayerAnim");
        Transform confetti_03 = GameManager.instance.game_asset.Find("Confetti_03");

        var main_star_main = anime_panel.GetComponent<ParticleSystem>().GetComponent<ParticleSystem>().main;
        var single_burst_main = anime_panel.Find("P_LensExplode_0201_Open").GetComponent<ParticleSystem>().main;
        var burst_01 = anime_panel.Find("P_LensExplode_0201_Open/P_LensExplode_0202_Open").GetComponent<ParticleSystem>().main;
        var burst_02 = anime_panel.Find("P_LensExplode_0201_Open/P_LensExplode_0203_Open").GetComponent<ParticleSystem>().main;

        var confetti_03_main = confetti_03.GetComponent<ParticleSystem>().GetComponent<ParticleSystem>().main;
        var confetti_blue = confetti_03.Find("Confetti_01_02").GetComponent<ParticleSystem>().GetComponent<ParticleSystem>().main;
        var confetti_gray = confetti_03.Find("God_ray_02").GetComponent<ParticleSystem>().GetComponent<ParticleSystem>().main;

        // Each line reads the startColor just written on the previous module, so the confetti and
        // every lens-burst layer end up with the same single-colour gradient.
        confetti_03_main.startColor = confetti_blue.startColor = color;
        burst_02.startColor = confetti_blue.startColor;
        burst_01.startColor = burst_02.startColor;
        single_burst_main.startColor = burst_01.startColor;
        main_star_main.startColor = single_burst_main.startColor;
        confetti_gray.startColor = new ParticleSystem.MinMaxGradient(color);
    }

    void exitAnimation()
    {
        // The caller's close callback runs before the volume is restored and the shared effects
        // and this panel are hidden.
        on_close();
        GameManager.instance.ortho_map.GetComponent<AudioSource>().volume = 0.7f;

        GameManager.instance.game_asset.Find("PlayerAnim").gameObject.SetActive(false);
        GameManager.instance.game_asset.Find("Confetti_03").gameObject.SetActive(false);
        transform.gameObject.SetActive(false);
    }
}
