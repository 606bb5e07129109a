/*
 * One titled group of menu items, held by reference and read by zero-based index; ItemsNumber
 * feeds the totals in MenuDefinition and MenuListDefinition.
 */
using System.Collections.Generic;

namespace Evrerel.Interface.Menu
{
	public class MenuSectionDefinition
	{
		IList<MenuItemDefinition> _items;

		public MenuSectionDefinition(string title, IList<MenuItemDefinition> items)
		{
			Title = title;
			_items = items;
		}

		public string Title { get; private set; }

		public int ItemsNumber { get { return _items.Count; } }

		public MenuItemDefinition GetItem(int itemIndex)
		{
			return _items[itemIndex];
		}
	}
}
