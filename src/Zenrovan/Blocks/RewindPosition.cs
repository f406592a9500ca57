using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// Puts the object back where it was at Awake.
    /// </summary>
    public class RewindPosition : MonoBehaviour
    {
        private Vector3 position;
        private Quaternion rotation;

        private void Awake()
        {
            position = transform.position;
            rotation = transform.rotation;
        }

        public void Rewind()
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
