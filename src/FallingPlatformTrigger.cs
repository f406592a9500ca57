/*
 * When base.OnExit accepts an exit, the target is made non-static and given a Rigidbody2D so it
 * falls, and this trigger deactivates so it fires once.
 */
using Zenrovan.FauxPhysics.Triggers;
using UnityEngine;

public class FallingPlatformTrigger : Trigger {
    [SerializeField]
    private GameObject target;

    protected override bool OnExit(Component collider) {
        if (base.OnExit(collider)) {
            target.isStatic = false;
            target.AddComponent<Rigidbody2D>();
            gameObject.SetActive(false);
            return true;
        }
        return false;
    }
}
