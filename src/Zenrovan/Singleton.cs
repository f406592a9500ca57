using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// One live instance of T: the registered one, else one found in the scene, else a new
    /// GameObject named after T. Once the instance has been destroyed (at shutdown), Instance is
    /// null until a new one registers, so late OnDestroy calls do not create another.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;
        private static bool destroyed;

        public static T Instance
        {
            get
            {
                if (instance == null && !destroyed)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
            destroyed = false;
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                destroyed = true;
            }
        }
    }
}
