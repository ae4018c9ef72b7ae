/*
 * Resets the world rotation to Rotation every frame, so later parent rotation has no effect.
 */
using UnityEngine;

public class FestivalParticle : MonoBehaviour
{
    public Vector3 Rotation;
    void Start()
    {
        // A zero Rotation takes the parent's world rotation at Start, which needs a parent.
        if (Rotation == Vector3.zero)
        {
            Rotation = transform.parent.rotation.eulerAngles;
        }
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(Rotation);
    }
}
