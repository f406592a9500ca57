using UnityEngine;

namespace Zenrovan
{
    public static class CameraManager
    {
        /// <summary>The camera in use: the main camera.</summary>
        public static Camera Current => Camera.main;
    }
}
