/*
 * Holds the server's announcement popup data: two optional buttons with text, action and id, an
 * image, a title, a description and rewards. createFromJSON parses it with Unity's JsonUtility.
 */
using UnityEngine;

public class AnnouncementPopupData : _ResponseDataModel
{
    public string button_one_text = "";
    public string button_two_text = "";
    public string button_one_action = "";
    public string button_one_id = "";
    public string button_two_action = "";
    public string button_two_id = "";
    public string image_url = "";
    public string id;
    public string type;
    public string title;
    public string description;
    public string client_image;
    public RewardData rewards; 
    public static AnnouncementPopupData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<AnnouncementPopupData>(json_string);
    }
}
