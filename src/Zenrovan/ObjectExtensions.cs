using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The object as T, or the T component of its GameObject (or of the component's GameObject);
        /// logs an error when it provides none.
        /// </summary>
        public static T Validate<T>(this Object obj) where T : class
        {
            T found = obj.GetAs<T>();
            if (found == null)
            {
                Debug.LogError((obj ? obj.name : "None") + " does not provide " + typeof(T).Name);
            }
            return found;
        }

        /// <summary>Each object that provides T, as T.</summary>
        public static T[] Validate<T>(this Object[] objects) where T : class
        {
            List<T> found = new List<T>();
            foreach (Object obj in objects)
            {
                T item = obj.Validate<T>();
                if (item != null)
                {
                    found.Add(item);
                }
            }
            return found.ToArray();
        }

        /// <summary>As Validate, without the log.</summary>
        public static T GetAs<T>(this Object obj) where T : class
        {
            if (!obj)
            {
                return null;
            }
            if (obj is T same)
            {
                return same;
            }
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            return go ? go.GetComponent<T>() : null;
        }
    }
}
