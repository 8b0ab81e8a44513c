/*
 * Tells the FTUESimulationScript on natasha_panel to move the batsman to the background.
 */
using UnityEngine;
using UnityEngine.UI;

public class NatashaBatsmanManager : MonoBehaviour
{
	public Transform natasha_panel;

	public void callScoreboard()
	{
		natasha_panel.GetComponent<FTUESimulationScript>().setBatsmanToBackground();
	}
}
