// Stand-in for Utage's scenario commands (AdvCommand, AdvCommandSendMessageByName) and the names
// of a scenario row's columns. A command holds its row's cells as text and parses them on demand.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Utage
{
	public enum AdvColumnName
	{
		Command,
		Arg1,
		Arg2,
		Arg3,
		Arg4,
		Arg5,
		Arg6,
		WaitType,
		Text,
		PageCtrl,
		Voice,
		WindowType,
	}

	public class AdvCommand
	{
		private readonly Dictionary<AdvColumnName, string> m_Cells;

		public AdvCommand()
			: this(null)
		{
		}

		public AdvCommand(Dictionary<AdvColumnName, string> cells)
		{
			m_Cells = cells ?? new Dictionary<AdvColumnName, string>();
		}

		/// <summary>
		/// The text of a cell; empty when the row has no such cell.
		/// </summary>
		private string GetCell(AdvColumnName name)
		{
			string text;
			return m_Cells.TryGetValue(name, out text) && text != null ? text : string.Empty;
		}

		/// <summary>
		/// The cell parsed as T (a number, bool, string or enum name); defaultVal for an empty cell.
		/// A cell that does not parse is reported and gives defaultVal.
		/// </summary>
		public T ParseCellOptional<T>(AdvColumnName name, T defaultVal)
		{
			string text = GetCell(name).Trim();
			if (text.Length == 0)
			{
				return defaultVal;
			}
			object value;
			if (TryParse(typeof(T), text, out value))
			{
				return (T)value;
			}
			Debug.LogError("[adv] " + name + ": cannot read \"" + text + "\" as " + typeof(T).Name);
			return defaultVal;
		}

		private static bool TryParse(Type type, string text, out object value)
		{
			value = null;
			if (type == typeof(string))
			{
				value = text;
				return true;
			}
			if (type.IsEnum)
			{
				return Enum.TryParse(type, text, true, out value) && Enum.IsDefined(type, value);
			}
			if (type == typeof(bool))
			{
				bool b;
				if (!bool.TryParse(text, out b))
				{
					return false;
				}
				value = b;
				return true;
			}
			try
			{
				value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The SendMessageByName command: calls a method by name on a scene object, with itself as the
	/// argument.
	/// </summary>
	public class AdvCommandSendMessageByName : AdvCommand
	{
		public AdvCommandSendMessageByName()
		{
		}

		public AdvCommandSendMessageByName(Dictionary<AdvColumnName, string> cells)
			: base(cells)
		{
		}
	}
}
