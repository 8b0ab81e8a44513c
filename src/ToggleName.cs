/*
 * Shows the first four name effect objects on Start. ToggleChanged(true) hides them and false
 * shows them, so the array needs at least four entries.
 */
using UnityEngine;

public class ToggleName : MonoBehaviour
{
    #region Serialize Fields
    public GameObject[] nameEffectText;
    #endregion

    #region MonoBehaviour Callbacks
    private void Start()
    {
        UpdateNameState();
    }
    #endregion

    #region Public Variables
    public void ToggleChanged(bool isHide)
    {
        for (int i = 0; i < 4; i++)
        {
            nameEffectText[i].SetActive(!isHide);
        }
    }
    #endregion

    #region Private Variables

    void UpdateNameState()
    {
        for (int i = 0; i < 4; i++)
        {
            nameEffectText[i].SetActive(true);
        }
    }
    #endregion
}
