using System;

namespace Evrerel.Interface
{
    /// <summary>
    /// A screen that PanelManager opens and closes; an open panel is active.
    /// </summary>
    public class Panel : Control
    {
        public virtual void DidOpen()
        {
            SetActive(true);
        }

        public virtual void DidClose()
        {
            SetActive(false);
        }
    }

    /// <summary>
    /// Fills the screen; its panels are its children, each named after its PanelType.
    /// </summary>
    public class PanelManager : Control
    {
        public override void Awake()
        {
            base.Awake();
            Layout(parent);
        }

        private Panel GetPanel(PanelType type)
        {
            return GetChild<Panel>(type.ToString());
        }

        public void Open(PanelType type)
        {
            GetPanel(type).DidOpen();
        }

        public void Close(PanelType type)
        {
            GetPanel(type).DidClose();
        }

        public bool IsOpen(PanelType type)
        {
            return GetPanel(type).gameObject.activeSelf;
        }

        /// <summary>
        /// Opens the AlertOk panel with title and text. Its OK button closes it, then calls
        /// onClose with the button's name.
        /// </summary>
        public void ShowAlertOk(string title, string text, Action<string> onClose)
        {
            var alert = GetPanel(PanelType.AlertOk);
            alert.GetChild<SpriteText>("Title").Text = title;
            alert.GetChild<SpriteText>("Text").Text = text;
            alert.GetChild<Button>("OkButton").OnButtonClick = button =>
            {
                Close(PanelType.AlertOk);
                if (onClose != null)
                {
                    onClose(button.name);
                }
            };
            Open(PanelType.AlertOk);
        }
    }
}
