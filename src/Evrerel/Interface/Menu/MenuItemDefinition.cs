/*
 * Immutable record of one menu entry: label, icon and button names, and the IMenu action, which
 * JsonMenuProvider leaves null when no onClick is given.
 */
using System;

namespace Evrerel.Interface.Menu
{
	public class MenuItemDefinition
	{
		public MenuItemDefinition(string text, string icon, string button, Action<IMenu> action)
		{
			Text = text;
			Icon = icon;
			Button = button;
			Action = action;
		}

		public string Text { get; private set; }

		public string Icon { get; private set; }

		public string Button { get; private set; }

		public Action<IMenu> Action { get; private set; }
	}
}
