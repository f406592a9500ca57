using UnityEngine;

namespace Zenrovan.Behavioural
{
    /// <summary>
    /// Health that starts full and drops with Hurt, never below zero.
    /// </summary>
    public class Health : MonoBehaviour
    {
        [SerializeField][Tooltip("The health this object starts with")]
        protected float maxHealth = 100f;

        private float health;

        public float HealthPercent { get { return maxHealth > 0f ? health / maxHealth : 0f; } }

        protected virtual void Start()
        {
            health = maxHealth;
        }

        public void Hurt(float amount)
        {
            health = Mathf.Max(health - amount, 0f);
        }
    }
}
