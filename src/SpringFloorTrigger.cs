/*
 * When base.OnEnter accepts an entering collider, its Rigidbody2D is pushed with springForce. If
 * triggerOnceOnly is set, this object's Collider2D is then disabled so later entries are ignored.
 */
using Zenrovan.FauxPhysics.Triggers;
using UnityEngine;

public class SpringFloorTrigger : Trigger {
    [SerializeField]
    private Vector2 springForce;
    [SerializeField]
    private bool triggerOnceOnly;

    protected override bool OnEnter(Component collider) {
        if (base.OnEnter(collider)) {
            var rb2d = collider.GetComponent<Rigidbody2D>();
            rb2d.AddForce(springForce);
            if (triggerOnceOnly) {
                GetComponent<Collider2D>().enabled = false;
            }
            return true;
        }

        return false;
    }
}
