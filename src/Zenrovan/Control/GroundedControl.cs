/*
 * Combines several contact checkers into one. Contacting is true when any of them reports contact,
 * and ContactedAll is true only when every one does. Contact and ContactPoint come from the first
 * checker alone. The checkers are resolved from the inspector objects in both Awake and
 * OnValidate.
 */
using Zenrovan.General;
using UnityEngine;

namespace Zenrovan.Control
{
    /// <summary>
    /// Contact checker for grounding transforms, works if ANY contact control is true
    /// </summary>
    public class GroundedControl : MonoBehaviour, IContactControl
    {
        [Tooltip("Point to use for checking if grounded")]
        [SerializeField]
        private Object[] contactObjects;

        private IContactControl[] checkPoints;

        public bool Contacting
        {
            get
            {
                // An empty list makes Contacting false, while ContactedAll returns true because no
                // checker fails.
                for (int i = 0; i < checkPoints.Length; i++)
                {
                    if (checkPoints[i].Contacting)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool ContactedAll
        {
            get
            {
                for (int i = 0; i < checkPoints.Length; i++)
                {
                    if (!checkPoints[i].Contacting)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Transform Contact
        {
            get
            {
                // Needs at least one checker; an empty array throws an index exception here and in
                // ContactPoint.
                return checkPoints[0].Contact;
            }
        }

        public Vector3 ContactPoint
        {
            get
            {
                return checkPoints[0].ContactPoint;
            }
        }

        private void Awake()
        {
            // Re-resolves at runtime, since OnValidate is an editor callback.
            OnValidate();
        }

        private void OnValidate()
        {
            checkPoints = contactObjects.Validate<IContactControl>();
        }
    }
}
