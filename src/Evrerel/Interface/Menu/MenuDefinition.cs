/*
 * Read-only view over an ordered list of menu sections, looked up by section and then item index.
 * The list is kept by reference, so later changes to it show through.
 */
using System.Collections.Generic;

namespace Evrerel.Interface.Menu
{
	public class MenuDefinition
	{
		IList<MenuSectionDefinition> _sections;

		public MenuDefinition(IList<MenuSectionDefinition> sections)
		{
			_sections = sections;
		}

		public int SectionsNumber { get { return _sections.Count; } }

		/// <summary>
		/// Recomputed on each read; for example, sections holding 3 and 2 items give 5.
		/// </summary>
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
