/*
 * Shows one training card from card_data, which must be assigned before renderCard runs. The tier
 * selects which background child is enabled, count and points become labels, and the
 * classification colour child and label come from the sub type for style cards and from the type
 * for all others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;

public class TrainingCardController : BaseController
{
    public TrainingCardData card_data;

    public void renderCard()
    {
        transform.Find("Type/Bg" + card_data.tier).gameObject.SetActive(true);

        transform.Find("Count/Text").GetComponent<Text>().text = "X" + card_data.count + "";

        transform.Find("Points").GetComponent<Text>().text = "+" + card_data.points + "";

        // For example, a style card with sub type rhb enables Classification/Rhb and is labelled
        // RHB, while a card of type seam enables Classification/Fast and is labelled SEAM.
        if (card_data.type.ToLower() == "style")
        {
            transform.Find("Classification/" + getClassificationColor(card_data.sub_type.ToLower())).gameObject.SetActive(true);

            transform.Find("Classification/Text").GetComponent<Text>().text = card_data.sub_type.ToUpper();
        }
        else
        {
            transform.Find("Classification/" + getClassificationColor(card_data.type.ToLower())).gameObject.SetActive(true);

            transform.Find("Classification/Text").GetComponent<Text>().text = card_data.type.ToUpper();
        }
    }

    /// <summary>
    /// Maps a lowercased style or type to a child name: lhb, rhb and spin map to matching names,
    /// seam maps to Fast, and anything else falls back to Lhb.
    /// </summary>
    private string getClassificationColor(string caseSwitch)
    {
        string value = "";

        switch (caseSwitch)
        {
            case "lhb":
                value = "Lhb";
                break;
            case "rhb":
                value = "Rhb";
                break;
            case "seam":
                value = "Fast";
                break;
            case "spin":
                value = "Spin";
                break;
            default:
                value = "Lhb";
                break;
        }
        return value;
    }

}
