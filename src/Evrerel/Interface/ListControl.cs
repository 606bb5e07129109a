using System.Collections.Generic;

namespace Evrerel.Interface
{
    /// <summary>
    /// A list of one section: on its first layout it creates its items, then stacks them from its
    /// top, each in the space that GetItemSpace gives it.
    /// </summary>
    public abstract class ListControl : Control
    {
        private readonly List<Control> items = new List<Control>();
        private bool created;

        public abstract int ItemCount(int section);

        public abstract Control CreateItem(int section, int index);

        public abstract float GetItemSpace(int section, int index);

        public override void OnLayout()
        {
            if (!created)
            {
                created = true;
                for (int i = 0; i < ItemCount(0); i++)
                {
                    var item = CreateItem(0, i);
                    item.transform.parent = transform;
                    items.Add(item);
                }
            }
            float top = 0;
            for (int i = 0; i < items.Count; i++)
            {
                var space = GetItemSpace(0, i);
                items[i].DesignSize.y = space;
                items[i].BorderMax.y = top;
                top += space;
            }
            base.OnLayout();
        }
    }
}
