using UnityEngine;

namespace Evrerel.Interface
{
    /// <summary>
    /// A piece of the interface, sized in design units. On each axis a DesignSize above zero is the
    /// control's size; zero fills its parent less BorderMin (left, bottom) and BorderMax (right,
    /// top), which also place it.
    /// </summary>
    public class Control : MonoBehaviour
    {
        public Vector2 DesignSize;
        public Vector2 BorderMin;
        public Vector2 BorderMax;

        /// <summary>
        /// The key that ColorizeRecursively looks up, and the colour it gave.
        /// </summary>
        public string colorKey;
        public Color color;

        public Vector2 size { get; private set; }

        /// <summary>
        /// The nearest control above this one.
        /// </summary>
        public Control parent
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var control = t.GetComponent<Control>();
                    if (control != null)
                    {
                        return control;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Until its first layout a control is its design size.
        /// </summary>
        public virtual void Awake()
        {
            size = DesignSize;
        }

        /// <summary>
        /// Sizes the control in parent, or in the screen when parent is null, runs OnLayout, then
        /// lays out the active controls right below this one.
        /// </summary>
        public void Layout(Control parent)
        {
            var area = parent != null ? parent.size : new Vector2(Screen.width, Screen.height) / Utils.PixelScale();
            size = new Vector2(Fit(DesignSize.x, area.x - BorderMin.x - BorderMax.x), Fit(DesignSize.y, area.y - BorderMin.y - BorderMax.y));
            OnLayout();
            foreach (Transform child in transform)
            {
                var control = child.GetComponent<Control>();
                if (control != null && child.gameObject.activeSelf)
                {
                    control.Layout(this);
                }
            }
        }

        private static float Fit(float design, float free)
        {
            return design > 0 ? design : free;
        }

        /// <summary>
        /// Sets the sizes of the controls below before they are laid out.
        /// </summary>
        public virtual void OnLayout()
        {
        }

        /// <summary>
        /// The engine's message; subclasses release here what they bound.
        /// </summary>
        public virtual void OnDestroy()
        {
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// The T on the descendant at path, such as "Buttons/part2/Button1"; null when missing.
        /// </summary>
        public T GetChild<T>(string path) where T : class
        {
            var child = transform.Find(path);
            return child != null ? child.GetComponent<T>() : null;
        }
    }
}
