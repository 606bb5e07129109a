/*
 * Adds a "notificationSettings" item type to the JSON menu description, and any other type goes to
 * the base factory. Its row shows text joined from before-link, link and after-link parts. The
 * link is coloured and the cell enabled only when canOpen is true, and tapping the cell does
 * nothing.
 */
using UnityEngine;

namespace Evrerel.StarWalk
{
    using System.Collections.Generic;
    using Evrerel.Interface;
    using Evrerel.Interface.Menu;

    public class MenuDescription : JsonMenuDescription
    {
        public MenuDescription(string path) 
            : base(path)
        {}

        protected override IMenuItem CreateItem(Dictionary<string, object> dict)
        {
            var type = GetString(dict, "type");

            if (type == "notificationSettings")
            {
                // All five values are read by key from the item's dictionary and passed in order
                // to the LinkItem base.
                return new NotificationSettingsItem(
                    GetString(dict, "name"),
                    GetString(dict, "beforeLink"),
                    GetString(dict, "link"),
                    GetString(dict, "afterLink"),
                    GetString(dict, "url")
                );
            }

            return base.CreateItem(dict);
        }
    }

    public class NotificationSettingsItem : LinkItem
    {
        private bool canOpen;
        private Sprite _separator;

        public NotificationSettingsItem(string name, string beforeLink, string link, string afterLink, string url) 
            : base(name, beforeLink, link, afterLink, url)
        {}
        
        public override void Init(IMenuController controller, IMenuBuilder builder, Transform parent)
        {
            base.Init(controller, builder, parent);
            // The cell control is enabled only when canOpen is true.
            _control.enabled = canOpen;

            _separator = _control.GetChild<Sprite>("Separator");

            // Replacing the click handler with an empty lambda keeps taps on the cell from doing
            // anything.
            _control.OnButtonClick = _ => {}; // disable clicking on cell (just in case)
        }

        public override float Space
        {
            get
            {
                return base.Space;
            }
        }

        /// <summary>
        /// Joins only the non-empty parts with single spaces, so a missing part leaves no leading
        /// or doubled space; for example, "Turn on", "Settings" and "now" give "Turn on Settings
        /// now".
        /// </summary>
        protected override string BuildText()
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(_beforeLink))
            {
                result += _beforeLink;
            }

            if (!string.IsNullOrEmpty(_link))
            {
                // The link gets a rich-text color tag built from _color only when canOpen is true;
                // otherwise it stays plain text.
                var link = !canOpen ? _link : string.Format("<color=#{0}>{1}</color>", ColorToHex(_color), _link);
                result += (!string.IsNullOrEmpty(result) ? " " : string.Empty) + link;
            }

            if (!string.IsNullOrEmpty(_afterLink))
            {
                result += (!string.IsNullOrEmpty(result) ? " " : string.Empty) + _afterLink;
            }

            return result;
        }
    }
}
