/*
 * Resumes the bowling simulation on the FTUE script, then hides this screen object and its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class RivalsScreenManager : MonoBehaviour 
{
	public Transform ftue_script;
	
	void Start () 
	{
	}
	
	public void resumeMatchSimulation()
	{
		ftue_script.GetComponent<FTUESimulationScript>().callBowlingSimulation();
		this.transform.gameObject.SetActive(false);		
		this.transform.parent.gameObject.SetActive(false);		
	}
}
