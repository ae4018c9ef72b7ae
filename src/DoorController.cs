/*
 * Open plays the door's open sound and animation, waits 2.7 scaled seconds, then plays the close
 * sound and animation.
 */
using System.Collections;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    void Start()
    {

    }

    IEnumerator Open()
    {
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/door_open"));
        GetComponent<Animation>().Play("open");
        yield return new WaitForSeconds(2.7f);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/door_close"));
        GetComponent<Animation>().Play("close");
    }

    void Update()
    {
    }
}
