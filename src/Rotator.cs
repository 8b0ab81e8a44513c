/*
 * While enabled, spins the object by adding x, y and z degrees to its local angles every 0.0167 s,
 * about 60 times a second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    #region Serialize Fields
    public float x;
    public float y;
    public float z;
    #endregion

    #region MonoBehaviour Callbacks
    void OnEnable()
    {
        InvokeRepeating("Rotate", 0f, 0.0167f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
    #endregion

    #region Private Variables
    void Rotate()
    {
        transform.localEulerAngles = transform.localEulerAngles + new Vector3(x, y, z);
    }
    #endregion
}
