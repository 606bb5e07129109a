/*
 * Extends the three-part row with a title, two checkmark sprites and an icon holder.
 */
using UnityEngine;

namespace Evrerel.StarWalk
{
    using Evrerel.Interface;

    public class NagListItemWithCheckmarks : NagListItem
    {
        public SpriteText Title;
        public Sprite CheckMark1;
        public Sprite CheckMark2;
        public Control Icon;

        public Object IconPrefab
        {
            set
            {
                // Each assignment instantiates a fresh copy under Icon, so setting it twice adds a
                // second child rather than replacing the first.
                var target = (GameObject)Instantiate(value);
                target.transform.parent = Icon.transform;
            }
        }
    }
}
