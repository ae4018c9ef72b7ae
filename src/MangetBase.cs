using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Magnet coin: every coin or item it touches is held to it by a FixedJoint. SuckRigidbody lists
/// the bodies held (a collected one reads as null once destroyed).
/// </summary>
public class MangetBase : MonoBehaviour
{
    public int MaxSuck = 8;

    private readonly List<Rigidbody> suck = new List<Rigidbody>();

    public IEnumerable<Rigidbody> SuckRigidbody
    {
        get { return suck; }
    }

    void OnCollisionEnter(Collision collision)
    {
        Rigidbody body = collision.gameObject.GetComponent<Rigidbody>();
        if (body == null || suck.Contains(body) || suck.Count >= MaxSuck)
        {
            return;
        }
        if (SpecialManager.GetInstance().GetItemProperty(collision.gameObject.name.Replace("(Clone)", string.Empty)).Name == "NULL")
        {
            return;
        }
        FixedJoint joint = gameObject.AddComponent<FixedJoint>();
        joint.connectedBody = body;
        suck.Add(body);
    }
}
