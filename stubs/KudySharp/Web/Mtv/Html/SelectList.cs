// 代替 KudySharp 框架 Mtv.Html 的 SelectList（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace KudySharp.Web.Mtv.Html
{
    public class SelectListItem
    {
        public SelectListItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public bool Selected { get; set; }
    }

    /// <summary>The options of a drop-down list, in order; at most the item matching the selected value is Selected.</summary>
    public class SelectList : IEnumerable<SelectListItem>
    {
        private readonly List<SelectListItem> items;

        public SelectList(IEnumerable<SelectListItem> items, object selectedValue)
        {
            this.items = items.ToList();
            SelectedValue = selectedValue == null ? null : selectedValue.ToString();
            if (SelectedValue != null)
            {
                foreach (var item in this.items)
                    item.Selected = string.Equals(item.Value, SelectedValue, StringComparison.OrdinalIgnoreCase);
            }
        }

        public string SelectedValue { get; private set; }

        public IEnumerator<SelectListItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class SelectListExtensions
    {
        public static SelectList ToSelectList(this IEnumerable<SelectListItem> items)
        {
            return new SelectList(items, null);
        }

        /// <summary>selectedValue (a Guid, an enum, a string...) matches an item's value by ToString().</summary>
        public static SelectList ToSelectList(this IEnumerable<SelectListItem> items, object selectedValue)
        {
            return new SelectList(items, selectedValue);
        }

        /// <summary>Each item's option value and label are read from the named properties.</summary>
        public static SelectList ToSelectList<T>(this IEnumerable<T> items, string dataValueField, string dataTextField, object selectedValue)
        {
            var list = items.Select(item => new SelectListItem(Read(item, dataTextField), Read(item, dataValueField)));
            return new SelectList(list, selectedValue);
        }

        private static string Read(object item, string propertyName)
        {
            var value = item.GetType().GetProperty(propertyName).GetValue(item, null);
            return value == null ? string.Empty : value.ToString();
        }
    }
}
