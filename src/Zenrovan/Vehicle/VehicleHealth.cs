using System.Linq;
using UnityEngine;
using Zenrovan.Behavioural;

namespace Zenrovan.Vehicle
{
    [RequireComponent(typeof(Rigidbody))]
    public class VehicleHealth : Health 
    {
        [SerializeField][Tooltip("If we should debug this component")]
            [Header("General")]
        bool debug;
        [SerializeField]
        [Tooltip("The materials that will cause damage to the vehicle")]
        PhysicMaterial[] damagingMaterials;
        [Tooltip("If shader damage should be applied")]
        [SerializeField]
            [Header("Shader Color")]
        bool applyShaderDamage;
        [SerializeField][Tooltip("The materail that is used to display damage")]
        Material damageMaterial;
        [SerializeField][Tooltip("The key to access the color in the material")]
        string materialColorKey = "_Color";
        [SerializeField][Tooltip("The damage to apply on collision")]
        [Header("Collsion Stay")]
        float collisionStayDamage = 1f;
        [Tooltip("The min speed needed to cause damage")]
        [SerializeField]
        float collisionStayDamageMinSpeed = 20f;
        [SerializeField][Tooltip("The damage to apply on collision")]
        [Header("Collision Enter")]
        float collisionEnterDamage = 100f;
        [Tooltip("The min speed needed to cause damage")]
        [SerializeField]
        float minCollisionForce = 200f;
        [Tooltip("The min speed needed to cause damage")]
        [SerializeField]
        float maxCollisionForce = 1000f;

        float damageTally;
        RigidbodyExtension rBody;

        #region Initilisation 
        protected override void Start()
        {
            base.Start();

            rBody = GetComponent<RigidbodyExtension>();

            // Each vehicle tints its own copy of the damage material, given to its renderers that
            // use it, so a hit shows on this vehicle alone and the asset is left as it is.
            if (applyShaderDamage)
            {
                Material asset = damageMaterial;
                damageMaterial = new Material(asset);
                foreach (Renderer part in GetComponentsInChildren<Renderer>().Where(r => r.sharedMaterial == asset))
                {
                    part.sharedMaterial = damageMaterial;
                }
            }

            ApplyShaderDamage();
        }
        #endregion

        void OnCollisionEnter(Collision collision)
        {
            // If there are valid materials to 
            if (damagingMaterials.Length > 0)
            {
                // Get the collision force
                float force = collision.GetForce();

                // If the force of the collison is
                // over the minimum collision force
                if (force > minCollisionForce &&
                        // If the material is one of the damaging materials given
                        damagingMaterials.Contains(collision.collider.sharedMaterial))
                {
                    // Damage rises from none at the min force to full at the max force and above
                    float damageToApply = Mathf.InverseLerp(minCollisionForce, maxCollisionForce, force) * collisionEnterDamage;
 
                    Hurt(damageToApply);
                    // The tint is refreshed after every hit so it tracks the new health.
                    ApplyShaderDamage();
                    
                    if (debug)
                    {
                        print("Collison force on " + name + " is " + force);
                    }
                }
            }
            else
            {
                Debug.LogError(name + " does not have any materials that will cause damage!");
            }
        }

        void OnCollisionStay(Collision collision)
        {
            // If there are valid materials to 
            if (damagingMaterials.Length > 0)
            {
                // If the speed of the vehicle is over
                // the minimum speed for damage
                if (rBody.Speed > collisionStayDamageMinSpeed ||
                    collision.relativeVelocity.magnitude > collisionStayDamageMinSpeed)
                {
                    // Continue if the material is damaging
                    if (damagingMaterials.Contains(collision.collider.sharedMaterial))
                    {
                        // Add damage to tally
                        damageTally += collisionStayDamage * Time.deltaTime;

                        // If the one second threshold has been passed
                        if (damageTally > 1f)
                        {
                            // Apply nice damage ;) yum yum
                            Hurt(damageTally);
                            ApplyShaderDamage();
                            damageTally = 0f;
                        }
                    }
                }
            }
            else
            {
                Debug.LogError(name + " does not have any materials that will cause damage!");
            }
        }

        #region Shader Damage
        public void ApplyShaderDamage()
        {
            if (applyShaderDamage)
            { 
                        // Key,                               R, G, B, A
                damageMaterial.SetColor(materialColorKey, new Color(1f, 1f, 1f, 1f - HealthPercent));
            }
        }
        #endregion
    }
}
