using System;
using UnityEngine;

namespace Evrerel.Interface
{
    public class Sprite : Control
    {
    }

    public class ClippingPanel : Control
    {
    }

    public class SpriteText : Control
    {
        [SerializeField]
        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The room the text is set in.
        /// </summary>
        public void SetExpectedWidthAndHeight(float width, float height)
        {
            DesignSize = new Vector2(width, height);
        }
    }

    public class Button : Control
    {
        public Action<Button> OnButtonClick;

        public void OnClick(Vector2 pos)
        {
            if (OnButtonClick != null)
            {
                OnButtonClick(this);
            }
        }

        /// <summary>
        /// The normal look shows and the pressed one hides while the button is not held.
        /// </summary>
        public void SetButtonStates(Transform normal, Transform pressed)
        {
            normal.gameObject.SetActive(true);
            pressed.gameObject.SetActive(false);
        }
    }

    public class TextButton : Button
    {
        [SerializeField]
        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }

    public class NavigationBar : Control
    {
        private bool initialized;

        /// <summary>
        /// Lays the bar out once, so that its owner may read it before the first layout pass.
        /// </summary>
        public void ForceInit()
        {
            if (!initialized)
            {
                initialized = true;
                Layout(parent);
            }
        }
    }
}
