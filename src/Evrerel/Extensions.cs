using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;

namespace Evrerel
{
    public static class Extensions
    {
        public static void Raise(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// The key's value, or the type's default when the key is missing.
        /// </summary>
        public static TValue GetOrElse<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }

        /// <summary>
        /// Gives every control under transform that names a colour key that key's colour.
        /// </summary>
        public static void ColorizeRecursively(this Transform transform, Func<string, Color> colorByKey)
        {
            var control = transform.GetComponent<Control>();
            if (control != null && !string.IsNullOrEmpty(control.colorKey))
            {
                control.color = colorByKey(control.colorKey);
            }
            foreach (Transform child in transform)
            {
                child.ColorizeRecursively(colorByKey);
            }
        }
    }
}
