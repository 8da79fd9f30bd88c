using System.Collections.Generic;

namespace CommonUtils
{
	/// <summary>
	/// One entry of a drop list: a value (Data) and the text shown for it. The statics look an
	/// entry up in an option array by value or by text.
	/// </summary>
	public class DropListOption
	{
		private object m_data;
		private string m_strText;

		public DropListOption(object data, string text)
		{
			m_data = data;
			m_strText = text;
		}

		public object Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		// Data under the name that the upgrader's chassis combo selects by (SelectedValuePath).
		public object Value
		{
			get { return m_data; }
		}

		public string Text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

		public override string ToString()
		{
			return m_strText;
		}

		// Returns the option holding the value, or null.
		public static DropListOption Find(IList<DropListOption> options, object data)
		{
			int index = IndexOf(data, options);
			return (index >= 0) ? options[index] : null;
		}

		// Returns the index of the option holding the value, or -1. Takes arrays and lists.
		public static int IndexOf(object data, IList<DropListOption> options)
		{
			if (options == null)
			{
				return -1;
			}
			for (int i = 0; i < options.Count; i++)
			{
				if (options[i] != null && object.Equals(options[i].Data, data))
				{
					return i;
				}
			}
			return -1;
		}

		// Returns the text shown for the value, or an empty string.
		public static string TextOf(object data, IList<DropListOption> options)
		{
			DropListOption option = Find(options, data);
			return (option != null) ? option.Text : string.Empty;
		}

		// Returns the value of the option with the text (case is ignored), or null.
		public static object ValueOf(string text, IList<DropListOption> options)
		{
			if (options == null || text == null)
			{
				return null;
			}
			foreach (DropListOption option in options)
			{
				if (option != null && string.Compare(option.Text, text.Trim(), true) == 0)
				{
					return option.Data;
				}
			}
			return null;
		}
	}
}
