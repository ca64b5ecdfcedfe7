/*
 * Once, on start, pushes each listed collider's rigidbody away from this object with a force of
 * fixed size.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketCenterExplosionScript : MonoBehaviour
{
    public float powerOfExplosion;

    public List<Collider2D> collidersToAffect = new List<Collider2D>();

    // Use this for initialization
    void Start()
    {
        foreach(Collider2D otherCollider in collidersToAffect)
        {
            checkIfInAreaOfExplosion(otherCollider);
        }
    }

    void checkIfInAreaOfExplosion(Collider2D other)
    {
        // Target position plus its centerOfMass offset, minus this position; e.g. target at (3,0),
        // offset (0,1), this at (0,0) gives (3,1).
        Vector2 directionOfForce = (Vector2)other.gameObject.transform.position + other.gameObject.GetComponent<Rigidbody2D>().centerOfMass - (Vector2)gameObject.transform.position;
        // Normalizing makes the force equal to powerOfExplosion at any distance; a zero direction
        // normalizes to zero, adding no force.
        other.gameObject.GetComponent<Rigidbody2D>().AddForce(directionOfForce.normalized * powerOfExplosion);
    }
}
