/*
 * The constructor builds a new trigger object shaped by the given polygon points. It is tagged
 * AttackRadius, which pickups check for, and it carries a gravity-free Rigidbody2D and a
 * DragonAttack component.
 */
using UnityEngine;

/// <summary>
/// Creates the collider that symbolizes an attack that can destroy other objects.
/// </summary>
public class AttackCollider {

    public float timeUntilDeath = 0.15f;

    public AttackCollider(Vector2[] points)
    {
        GameObject attackCollider = new GameObject();
        attackCollider.name = "attackCollider";
        attackCollider.tag = "AttackRadius";
        attackCollider.layer = 16;
        PolygonCollider2D attackColliderPolygon = (PolygonCollider2D)attackCollider.AddComponent(typeof(PolygonCollider2D));
        Rigidbody2D attackColliderRigidbody = (Rigidbody2D)attackCollider.AddComponent(typeof(Rigidbody2D));
        attackCollider.AddComponent(typeof(DragonAttack));
        // Zero gravity keeps the body in place; a Rigidbody2D is needed so that trigger contacts
        // are reported.
        attackColliderRigidbody.gravityScale = 0;
        attackColliderPolygon.points = points;
        attackColliderPolygon.isTrigger = true;
    }
}
