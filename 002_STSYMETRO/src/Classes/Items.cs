/*
 * Two generic list-item types that pair display text with a typed value; ComboboxItem returns its
 * Title from ToString so standard list controls show that text.
 */
using ST.Common.Controls;

namespace ST.SYMETRO.Classes
{
	public class ComboboxItem<T>
	{
		public T Value { get; set; }
		public string Title { get; set; }

		public ComboboxItem(string str, T value)
		{
			Title = str;
			Value = value;
		}

		public override string ToString()
		{
			return Title;
		}
	}

    public class ComboBoxCtrlItemEx<T> : ComboBoxCtrlItem
    {
        public ComboBoxCtrlItemEx(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public T Value { get; set; }
    }
}
