/*
 * Launches any collider tagged Player or ZombiePlayer that enters this trigger by calling its
 * ThirdPersonController's OnJump with JumpHight.
 */
using UnityEngine;
public class JumpZone : MonoBehaviour
{
    public float JumpHight = 15f;
    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player") || coll.CompareTag("ZombiePlayer"))
        {
            coll.GetComponent<ThirdPersonController>().OnJump(JumpHight);
        }
    }
}
