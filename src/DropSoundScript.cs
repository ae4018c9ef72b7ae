/*
 * Plays a landing sound and spawns a particle for objects that start high and fall onto the
 * platform. Objects that start below StarY remove this component at once. Others wait for a
 * collision below CollisionY: they play the sound on hitting one of the named surfaces and spawn
 * the particle on any hit, then remove the component.
 */
using System;
using UnityEngine;

public class DropSoundScript : MonoBehaviour
{
    public DropSound sound;
    public GameObject Particle;

    AudioClip dropClip;

    public int StarY = 19;
    public int CollisionY = 11;

    bool isPlaySound = true;
    bool isParticle = true;

    void Start()
    {
        // With the defaults, an object at y 20 keeps both effects pending, while one at y 15
        // removes the component.
        if (transform.position.y >= StarY)
        {
            isPlaySound = false;
            isParticle = false;
        }
        else
        {
            Destroy(GetComponent<DropSoundScript>());
        }

        if (sound != DropSound.None)
        {
            // The clip is loaded from "Audios/" followed by the enum member's name.
            dropClip = Resources.Load(string.Format("Audios/{0}", sound.ToString()), typeof(AudioClip)) as AudioClip;
        }
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        if (transform.position.y < CollisionY)
        {
            if (!isPlaySound)
            {
                if (collisionInfo.gameObject.name == "tuiban" || collisionInfo.gameObject.name == "M_portectbottom")
                {
                    isPlaySound = true;
                    if (dropClip != null)
                    {
                        AudioManager.Init.PlayOneShot(dropClip);
                    }
                    if (name.Contains("Coin_Big"))
                    {
                        // Big coins also shake the platform and get an impulse torque of 1100
                        // around their local left axis.
                        GameObject.Find("Main Camera").GetComponent<PlayScene>().ShakePlatform();
                        GetComponent<Rigidbody>().AddRelativeTorque(Vector3.left * 1100,ForceMode.Impulse);
                    }
                    // Destroy takes effect after this call, so the particle branch below still
                    // runs for the same collision.
                    Destroy(GetComponent<DropSoundScript>());
                }
            }
            // The particle does not depend on which surface was hit.
            if (!isParticle && Particle != null)
            {
                var particle = Instantiate(Particle);
                particle.transform.position = transform.position;

                isParticle = true;
                if (sound == DropSound.None)
                {
                    Destroy(GetComponent<DropSoundScript>());
                }
            }
        }
    }
    void Update()
    {
    }
}
