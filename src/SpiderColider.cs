/*
 * Holds the object that SpiderBase picks: when this collider touches exactly that go_Catch object,
 * it turns off its gravity, sets its mass to 0.0001 and fixes it here with a FixedJoint, and Init
 * removes the joint to let go.
 */
using UnityEngine;

public class SpiderColider : MonoBehaviour
{
    private FixedJoint spiderJoint;

    public GameObject go_Catch;

    private void Start()
    {
    }

    public void Init()
    {
        spiderJoint = GetComponent<FixedJoint>();
        if (spiderJoint != null)
        {
            spiderJoint.connectedBody = null;
            Destroy(spiderJoint);
        }

        spiderJoint = null;
        go_Catch = null;
    }

    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (go_Catch == collisionInfo.gameObject)
        {
            var rigidbody = collisionInfo.gameObject.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                return;
            }

            // A joint already present means something is held, so later contacts add no second
            // one.
            if (GetComponent<FixedJoint>() != null)
                return;

            // A caught magnet also gets gravity off and mass 0.0001 for each non-null rigidbody in
            // its SuckRigidbody list.
            if (collisionInfo.gameObject.name == "Magnet(Clone)")
            {
                var mangetBase = collisionInfo.gameObject.GetComponent<MangetBase>();
                foreach (var r in mangetBase.SuckRigidbody)
                {
                    if (r != null)
                    {
                        r.useGravity = false;
                        r.mass = 0.0001f;
                    }
                }
            }

            rigidbody.useGravity = false;
            rigidbody.mass = 0.0001f;
            spiderJoint = gameObject.AddComponent<FixedJoint>();
            spiderJoint.connectedBody = rigidbody;
        }
    }
}
