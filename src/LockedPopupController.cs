/*
 * Shows a locked-feature popup. It places the panel and OK button at start points, fills in
 * uppercased text, then uses DOTween to move both to their resting points and fade the text in.
 * The OK button runs this in reverse: the text fades out, both pieces slide to their end points,
 * and the object is deactivated once the panel arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class LockedPopupController : BaseController
{
    /// <summary>
    /// The panel's start, end and resting points. originalPosition is where the panel sits while
    /// the popup is shown.
    /// </summary>
    public Transform startPosition;
    public Transform endPosition;
    public Transform originalPosition;

    public Transform startPositionOK;
    public Transform endPositionOK;
    public Transform originalPositionOK;
    /// <summary>
    /// dont_add_locked_text drops the " LOCKED" suffix from the header. An empty unlock leaves the
    /// Unlock label untouched and skips its fades.
    /// </summary>
    public void renderLockedPopup(string header, string description, string unlock = "", bool dont_add_locked_text = false)
    {
        // Resetting to the start points lets every call replay the slide-in, even after an earlier
        // close left both pieces at their end points.
        transform.Find("Image").position = startPosition.position;
        transform.Find("OKButton").position = startPositionOK.position;


        if (dont_add_locked_text)
            transform.Find("Image/Header/Text").GetComponent<Text>().text = header.ToUpper();
        else
            transform.Find("Image/Header/Text").GetComponent<Text>().text = header.ToUpper() + " LOCKED";

        transform.Find("Image/Body/Description").GetComponent<Text>().text = description.ToUpper();
        transform.Find("Image/Body/Description").gameObject.SetActive(true);
        if (unlock != "")
        {
            transform.Find("Image/Body/Unlock").GetComponent<Text>().text = unlock.ToUpper();
            transform.Find("Image/Body/Unlock").gameObject.SetActive(true);
        }
        transform.gameObject.SetActive(true);

        // The steps are chained. The button starts moving after the 0.3s panel move, and the text
        // fades start after both moves, about 0.6s after the call.
        transform.Find("Image").DOMove(originalPosition.position, 0.3f).OnComplete(() =>
        {
            transform.Find("OKButton").DOMove(originalPositionOK.position, 0.3f).OnComplete(() =>
            {
                transform.Find("Image/Header/Text").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                transform.Find("Image/Body/Description").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                if (unlock != "")
                {
                    transform.Find("Image/Body/Unlock").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                }
            });
        });

        // The handler is replaced on each render, so its closure captures the current unlock
        // value.
        transform.Find("OKButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("OKButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Image/Header/Text").GetComponent<CanvasGroup>().DOFade(0, 0.3f);
            if (unlock != "")
            {
                transform.Find("Image/Body/Unlock").GetComponent<CanvasGroup>().DOFade(0, 0.3f);
            }
            // Only the Description fade drives the exit. The button and panel slide out after it
            // completes, and the object is disabled when the panel reaches endPosition.
            transform.Find("Image/Body/Description").GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(()=>{
                transform.Find("OKButton").DOMove(endPositionOK.position, 0.3f);
                transform.Find("Image").DOMove(endPosition.position,0.3f).OnComplete(()=>{
                    transform.gameObject.SetActive(false);
                });
            });
        });
    }
}
