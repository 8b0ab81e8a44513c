/*
 * Shows a random quote from tips, wrapped in quotation marks, in the Text on this object every ten
 * seconds, starting a new coroutine each time the object is enabled. The first quote appears at
 * once, and the loop stops after 25 quotes, about 250 seconds later, leaving the last one on
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;

public class TipsController : BaseController
{

    public List<string> tips = new List<string>()
    {
        "No cricket team in the world depends on one or two players. The team always plays to win. : Virat Kohli",
        "People throw stones at you, and you convert them into milestones - Sachin Tendulkar",
        "It doesn’t matter how pretty you look, it’s how many runs you get - Steve Waugh",
        "A pro is someone who can do great work when he doesn’t feel like it - Alastair Cook",
        "Bowling is what I feel I have been put on the Earth to do - Dale Steyn",
        "My first bat was the shape of a coconut branch, and from that day all I wanted to do was to ,be a cricketer - Brian Lara",
        "Winning isn’t everything, but wanting to win is - Adam Gilchrist",
    };


    public void OnEnable()
    {
        StartCoroutine(changeTips());
    }

    private IEnumerator changeTips ()
    {
        int i = 0;
        while (i < 25)
        {
            // A new System.Random is created on each pass. Next uses an exclusive upper bound, so
            // the index stays below tips.Count, and the same quote can repeat.
            System.Random random = new System.Random();
            string randomTip = tips[random.Next(0, tips.Count)];

            transform.GetComponent<Text>().text = "\"" + randomTip + "\"";

            yield return new WaitForSeconds(10f);
            i+=1;
        }
    }

}
