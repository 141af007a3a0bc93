/*
 * Pairs a value with a display text for ComboBox items. Static helpers fill a combo with bookie
 * filter names, read the selected item and select an item by value. Items must be ComboItem
 * instances, because the helpers cast them.
 */
using System.Windows.Forms;

using DorreVia;

namespace galnonia.Class
{
    public class ComboItem
    {
        private string sValue;
        private string sDisplayText;

        public ComboItem(string sv, string sd)
        {
            sValue = sv;
            sDisplayText = sd;
        }

        public ComboItem(string sv)
        {
            sValue = sv;
            sDisplayText = sv;
        }

        /// <summary>
        /// ComboBox shows items through ToString, so the display text is what the user sees.
        /// </summary>
        public override string ToString()
        {
            return sDisplayText;
        }

        public string Value
        {
            get { return sValue; }
        }

        // HELPERS -------------------------------------------------

        // populate control with bookie filter names
        internal static void SetItems(ComboBox combo, BookieFilters bfilters)
        {
            // Each filter name serves as both value and display text.
            foreach (BookieFilter filter in bfilters) combo.Items.Add(new ComboItem(filter.Name));
        }



        // return current value
        internal static string GetItemValue(ComboBox combo)
        {
            // Returns null when nothing is selected.
            if (combo.SelectedItem == null) return null;
            return ((ComboItem)combo.SelectedItem).Value;
        }

        // return current display text
        internal static string GetItemName(ComboBox combo)
        {
            // Unlike GetItemValue, this requires a selected item.
            return ((ComboItem)combo.SelectedItem).ToString();
        }

        // select item. if not found default to first
        internal static void SelectItem(ComboBox combo, string svalue)
        {
            // Linear search for the first item with an equal value; with items "A" and "B", "B"
            // selects index 1 and "C" falls back to index 0.
            int n = 0;
            bool found = false;
            foreach (object item in combo.Items)
            {
                if (((ComboItem)item).Value == svalue)
                {
                    found = true;
                    break;
                }
                n++;
            }

            if (found)
            {
                combo.SelectedIndex = n;
            }
            else
            {
                combo.SelectedIndex = 0;
            }
        }

    }

}
