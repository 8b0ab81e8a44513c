using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup that fades in when opened and hides itself when its button (by default the Button on
/// the popup itself) is pressed.
/// </summary>
public class SelfDisableOnButtonPress : MonoBehaviour
{
    public Button disable_button;
    public float fade_time = 0.3f;

    void Awake()
    {
        if (disable_button == null)
        {
            disable_button = GetComponent<Button>();
        }
        disable_button.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Shows the popup and raises its CanvasGroup alpha from where it stands to 1 over fade_time.
    /// </summary>
    public IEnumerator startFadeInProcess()
    {
        gameObject.SetActive(true);
        CanvasGroup canvas_group = GetComponent<CanvasGroup>();
        float start_alpha = canvas_group.alpha;
        float timer = 0;
        while (timer < fade_time)
        {
            timer += Time.deltaTime;
            canvas_group.alpha = start_alpha + (1 - start_alpha) * Math.Min(1f, timer / fade_time);
            yield return null;
        }
        canvas_group.alpha = 1;
    }
}
