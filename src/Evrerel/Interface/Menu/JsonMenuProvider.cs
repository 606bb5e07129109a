/*
 * Builds a menu once, at construction, from a JSON file in Unity's streaming assets. The top-level
 * object is keyed by market name, and each market maps section titles to objects of items. Each
 * item may carry "button", "icon" and an "onClick" object with "action" and "param". GetMenu
 * returns the same stored MenuDefinition on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;

namespace Evrerel.Interface.Menu
{
	public class JsonMenuProvider : IMenuProvider
	{
		private readonly MenuDefinition _menuDefinition;

		public JsonMenuProvider(string fileName, string marketName)
		{
			var path = Path.Combine(Application.streamingAssetsPath, fileName);
			var jsonText = Utils.LoadTextFromStreamingAssets(path);
			var topLevelMap = AsDictionary(Json.Deserialize(jsonText));
			// If marketName is not a top-level key, the dictionary indexer throws
			// KeyNotFoundException.
			var marketMap = AsDictionary(topLevelMap[marketName]);
			var sections = marketMap.Select(x => ParseSection(x));
			// ToList forces the lazy Select, so every section and item is parsed here, and bad
			// actions throw from the constructor.
			_menuDefinition = new MenuDefinition(sections.ToList());
		}

		public MenuDefinition GetMenu()
		{
			return _menuDefinition;
		}

		/// <summary>
		/// A JSON value that is not an object becomes null, so member access on the result then
		/// throws.
		/// </summary>
		Dictionary<string, object> AsDictionary(object obj)
		{
			return obj as Dictionary<string, object>;
		}

		MenuSectionDefinition ParseSection(KeyValuePair<string, object> section)
		{
			return new MenuSectionDefinition(section.Key, AsDictionary(section.Value).Select(x => ParseItem(x)).ToList());
		}

		MenuItemDefinition ParseItem(KeyValuePair<string, object> item)
		{
			var itemMap = AsDictionary(item.Value);
			// With no onClick object this map is null, GetString returns null for both keys, and
			// GetAction returns a null action.
			var onClickMap = AsDictionary(itemMap.GetOrElse("onClick"));
			string actionName = GetString(onClickMap, "action");
			string actionParameter = GetString(onClickMap, "param");
			var action = GetAction(actionName, actionParameter);
			// The string cast throws InvalidCastException if the JSON value is, for example, a
			// number.
			string button = (string)itemMap.GetOrElse("button");
			string icon = (string)itemMap.GetOrElse("icon");
			return new MenuItemDefinition(item.Key, icon, button, action);
		}

		static string GetString(Dictionary<string, object> dictionary, string key)
		{
			return dictionary != null ? (string)dictionary.GetOrElse(key) : null;
		}

		Action<IMenu> GetAction(string actionName, string actionParameter)
		{
			// Each lambda captures actionParameter, so the param is fixed when the menu is parsed;
			// any other non-null name throws.
			switch (actionName) {
				case "OpenItem":
					return menu => menu.OpenItem(actionParameter);
				case "OpenMarket":
					return menu => menu.OpenMarket(actionParameter);
				case "Share":
					return menu => menu.Share();
				default:
					if (actionName == null)
						return null;
					throw new InvalidOperationException(string.Format("Wrong action '{0}' for menu definition", actionName));
			}
		}
	}
}
