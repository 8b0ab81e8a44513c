/*
 * Holds a slot's numeric id and its SlotsData for other scripts.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class SlotController : BaseController
{  
    public int id;
    public SlotsData data;
    public new void Start()
    {
    }
}
