/*
 * Shakes the object while shakeTimer is non-negative, moving it by a random offset scaled by
 * shakeAmount and counting the timer down. After that it snaps back to the Awake position.
 * ShakeCamera sets both values.
 */
using UnityEngine;


public class CameraShake : MonoBehaviour
{
    #region Serialize Fiels

    public float shakeTimer, shakeAmount;
    public static CameraShake myCameraShake;
    #endregion

    #region Private Variables
    Vector3 startPos;
    #endregion

    void Awake()
    {
        myCameraShake = this;
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (shakeTimer >= 0)
        {
            Vector2 shakePos = Random.insideUnitCircle * shakeAmount;
            // Offsets build on the current position, so the object drifts until the timer ends;
            // horizontal movement is damped to 0.3.
            transform.position = new Vector3(transform.position.x + (shakePos.x *0.3f), transform.position.y + shakePos.y, transform.position.z);
            shakeTimer -= Time.deltaTime;
        }
        else
            transform.position = startPos;
    }

    public void ShakeCamera(float shakePwr, float shakeDur)
    {
        shakeAmount = shakePwr;
        shakeTimer = shakeDur;
    }
}
