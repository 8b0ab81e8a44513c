/*
 * Shows a chat message in the own-user or other-user layout, chosen by is_user. Nothing renders
 * while _id is empty, so set the fields before calling renderData.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleController : BaseController
{
    public string message ="";
    public string _id = "";
    public bool is_user;
    public void renderData(){
        if(_id != ""){
            if(is_user){
                transform.Find("OtherUser").gameObject.SetActive(false);
                transform.Find("OwnUser").gameObject.SetActive(true);
                transform.Find("OwnUser/Text").GetComponent<Text>().text = message;
            }else{
                transform.Find("OtherUser").gameObject.SetActive(true);
                transform.Find("OwnUser").gameObject.SetActive(false);
                transform.Find("OtherUser/Text").GetComponent<Text>().text = message;
            }
            
        }

    }
}
