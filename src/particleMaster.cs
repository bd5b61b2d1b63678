/*
 * Each physics step, enables the particle emission only while the Rigidbody2D moves faster than
 * speedForTrail.
 */
using UnityEngine;
using UnityEngine.UI;

public class particleMaster : MonoBehaviour
{
    public float speedForTrail;
    void FixedUpdate()
    {
        if(GetComponent<Rigidbody2D>().velocity.magnitude > speedForTrail)
        {
            // Setting enabled on this module copy still updates the particle system.
            var emitterVariable = GetComponent<ParticleSystem>().emission;
            emitterVariable.enabled = true;
        }
        else
        {
            var emitterVariable = GetComponent<ParticleSystem>().emission;
            emitterVariable.enabled = false;
        }
    }
}
