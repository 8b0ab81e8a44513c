/*
 * Network error dialog: on each enable it unblocks app and map input and rewires its button so the
 * player can retry once online.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;
public class NetwrokError : MonoBehaviour
{
    void OnEnable()
    {
        Start();
    }
    public void Start()
    {
        GameManager.instance.blockAppActions(false);
        GameManager.instance.blockMapActions(false);

        // Start runs from OnEnable and again from Unity on first activation, so clearing the
        // listeners keeps a single handler.
        transform.Find("Dialog/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Dialog/Button").GetComponent<Button>().onClick.AddListener(delegate {
            // If FTUE has ended and the device is online, the dialog hides and the auth token is
            // rechecked. If offline, only a toast shows and the dialog stays. If online before
            // FTUE ends, team creation restarts and the dialog hides.
            if(PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability != NetworkReachability.NotReachable)
            {
                GameManager.instance.popup_canvas.Find("NetworkError").gameObject.SetActive(false);
                GameManager.instance.checkAuthToken();
            }else if(Application.internetReachability == NetworkReachability.NotReachable){
                GameManager.instance.showToast("Please Connect To Internet");
            }else{
                GameManager.instance.create_team_page.GetComponent<CreateTeamController>().Start();
                GameManager.instance.popup_canvas.Find("NetworkError").gameObject.SetActive(false);
            }
        });
    }
}
