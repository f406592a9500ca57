// Stand-in for UnityEngine.Camera (Unity engine, not rebuilt): Camera.main and a perspective
// projection from fieldOfView, the screen size and the camera's transform.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        // Half the view's height and width at distance 1 in front of the camera.
        private Vector2 HalfView
        {
            get
            {
                float half = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(half * Screen.width / Screen.height, half);
            }
        }

        /// <summary>Screen pixels (origin bottom left); z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView;
            return new Vector3((local.x / (local.z * half.x) + 1f) * 0.5f * Screen.width, (local.y / (local.z * half.y) + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x * position.z, (position.y / Screen.height * 2f - 1f) * half.y * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A ray from the camera through the screen point, starting on the near plane.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
