/*
 * Closes the popup: tapping this object's own Button or Popup/Close deactivates it, and each
 * enable clears earlier listeners first so handlers don't pile up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RPSController : BaseController
{
    private void OnEnable()
    {
        transform.GetComponent<Button>().onClick.RemoveAllListeners();
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.gameObject.SetActive(false);
        });

        transform.Find("Popup/Close").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Popup/Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.gameObject.SetActive(false);
        });
    }
}
