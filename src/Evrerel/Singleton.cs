using UnityEngine;

namespace Evrerel
{
    /// <summary>
    /// Instance creates the component on its own object on first use. IsDestroyed tells that the
    /// instance has been destroyed since, so callers can keep from creating it again.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static bool IsDestroyed { get; private set; }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    IsDestroyed = false;
                }
                return instance;
            }
        }

        protected void OnDestroy()
        {
            if (this == instance)
            {
                IsDestroyed = true;
            }
        }
    }
}
