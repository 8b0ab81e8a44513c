/*
 * Moves a projectile along its forward axis at speed units per second. On its first collision it
 * spawns an optional hit effect at the contact and destroys itself. Start spawns an optional flash
 * facing the same way. Each effect is destroyed after its particle system's main duration, read
 * from the root or else the first child.
 */
using UnityEngine;

public class ProjectileMover : MonoBehaviour
{
    #region Serialize Fields
    public float speed = 15f;
    public float hitOffset = 0f;
    public bool UseFirePointRotation;

    public GameObject hit;
    public GameObject flash;
    #endregion

    #region MonoBehaviour Callbacks
    void Start()
    {
        if (flash != null)
        {
            //Instantiate muzzle flash
            var flashInstance = Instantiate(flash, transform.position, Quaternion.identity);
            flashInstance.transform.forward = gameObject.transform.forward;

            var flashPs = flashInstance.GetComponent<ParticleSystem>();
            if (flashPs != null)
            {
                Destroy(flashInstance, flashPs.main.duration);
            }
            else
            {
                // With no ParticleSystem on the root, the first child must exist and have one.
                var flashPsParts = flashInstance.transform.GetChild(0).GetComponent<ParticleSystem>();
                Destroy(flashInstance, flashPsParts.main.duration);
            }
        }
    }

    void FixedUpdate()
    {
        if (speed != 0)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            transform.position += transform.forward * (speed * Time.deltaTime);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        speed = 0;

        ContactPoint contact = collision.contacts[0];
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
        // A positive hitOffset moves the effect off the surface along the contact normal.
        Vector3 pos = contact.point + contact.normal * hitOffset;

        if (hit != null)
        {
            var hitInstance = Instantiate(hit, pos, rot);
            if (UseFirePointRotation)
            {
                // Turns the effect 180° about Y from the projectile's rotation, so it faces back
                // toward where it came from.
                hitInstance.transform.rotation = gameObject.transform.rotation * Quaternion.Euler(0, 180f, 0);
            }
            else
            {
                hitInstance.transform.LookAt(contact.point + contact.normal);
            }

            var hitPs = hitInstance.GetComponent<ParticleSystem>();
            if (hitPs != null)
            {
                Destroy(hitInstance, hitPs.main.duration);
            }
            else
            {
                var hitPsParts = hitInstance.transform.GetChild(0).GetComponent<ParticleSystem>();
                Destroy(hitInstance, hitPsParts.main.duration);
            }
        }
       
        Destroy(gameObject);
    }
    #endregion
}
