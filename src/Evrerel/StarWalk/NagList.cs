/*
 * Fills a list control with one row per entry of the shared nag provider. Awake takes the provider
 * from SkyCore's interface script, so that provider must exist before Awake runs. Each row is
 * built from the checkmark prefab and gets the entry's localized title, an optional icon and two
 * check flags. The row is then recoloured from the style table.
 */
using UnityEngine;

namespace Evrerel.StarWalk
{
    using Evrerel.Interface;

    public class NagList : ListControl
    {
        public GameObject prefabWithCheckers;

        private NagProvider provider;

        public override void Awake()
        {
            base.Awake();
            provider = SkyCore.interfaceScript.nagProvider;
        }

        public override int ItemCount(int section)
        {
            return provider.Count;
        }

        public override Control CreateItem(int section, int index)
        {
            var gameObject = (GameObject)Instantiate(prefabWithCheckers);

            var item = gameObject.GetComponent<NagListItemWithCheckmarks>();

            var icon = provider.IconPrefab(index);
            // The icon is set only when the provider returned a loaded prefab; otherwise the row
            // keeps what the prefab already holds.
            if (null != icon)
            {
                item.IconPrefab = icon;
            }

            item.Title.Text = Localization.Localize(provider.Title(index));

            item.CheckMark1.SetActive(provider.IsChecked(index, 0));
            item.CheckMark2.SetActive(provider.IsChecked(index, 1));

            gameObject.transform.ColorizeRecursively(Styles.Instance.ColorByKey);

            return item;
        }

        public override float GetItemSpace(int section, int index)
        {
            // Rows split the control height evenly; a height of 300 with 5 entries gives 60 per
            // row.
            return size.y / provider.Count;
        }
    }
}
