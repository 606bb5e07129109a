/*
 * Named counterpart of MenuDefinition, with the same section and item lookup and item counting
 * over a list held by reference, plus a Name set once.
 */
using System.Collections.Generic;

namespace Evrerel.Interface.Menu
{
	public class MenuListDefinition
	{
		IList<MenuSectionDefinition> _sections;

		public MenuListDefinition(string name, IList<MenuSectionDefinition> sections)
		{
			Name = name;
			_sections = sections;
		}

		public string Name { get; private set; }

		public int SectionsNumber { get { return _sections.Count; } }

		public int TotalItemsNumber
		{
			get
			{
				int totalItemsCount = 0;
				foreach (var section in _sections)
					totalItemsCount += section.ItemsNumber;
				return totalItemsCount;
			}
		}

		/// <summary>
		/// Indexes straight into the list, so the list's own indexer decides what an out-of-range
		/// index does; a List throws ArgumentOutOfRangeException.
		/// </summary>
		public MenuSectionDefinition GetSection(int sectionIndex)
		{
			return _sections[sectionIndex];
		}

		public MenuItemDefinition GetItem(int sectionIndex, int itemIndex)
		{
			return GetSection(sectionIndex).GetItem(itemIndex);
		}
	}
}
