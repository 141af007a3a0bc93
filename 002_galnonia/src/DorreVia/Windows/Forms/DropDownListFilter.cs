/*
 * A filter control around an owner-drawn drop-down list. The items of ListSource are kept in
 * objListItems while the combo shows each item's DisplayMember value read by reflection, so index
 * i in both lists is the same item. A default value not among the items is put in front at index
 * 0. Picking an entry reports the matching item through OnFilterFieldChanged, FilterValue reads
 * and sets the selection by item, and ResetFilterValue returns to the default.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DorreVia.Windows.Forms
{
    internal partial class DropDownListFilter : FilterControl
    {
        /// <summary>
        /// Slot i holds the item whose display value is shown at combo index i.
        /// </summary>
        private object[] objListItems;
        /// <summary>
        /// The DisplayMember property, read from the first item's type and used for every item.
        /// </summary>
        private PropertyInfo pi;
        private int intDefaultIndex = -1;

        /// <summary>
        /// Throws for an empty source, a missing DisplayMember property or items of mixed types;
        /// when the display property is an Image, the first image's height sets the row height.
        /// </summary>
        internal DropDownListFilter(DataGridViewColumn Column, ICollection ListSource, string DisplayMember, object DefaultValue)
        {
            if (ListSource == null || ListSource.Count < 1)
            {
                throw new ArgumentException("ListSource is empty or null.");
            }
            
            InitializeComponent();

            this.Column = Column;
            this.objDefaultValue = DefaultValue;

            this.objListItems = new object[ListSource.Count];
            int i = 0;
            Type t = null;
            foreach (object o in ListSource)
            {
                if (t == null)
                {
                    t = o.GetType();
                    this.pi = t.GetProperty(DisplayMember);

                    if (this.pi == null)
                    {
                        throw new ArgumentException("Item type " + t.ToString() + " does not implement property " + DisplayMember);
                    } 

                    if (typeof(Image).IsAssignableFrom(this.pi.PropertyType))
                    {
                        cbDDLFilter.ItemHeight = ((Image)pi.GetValue(o, null)).Height;
                    }
                }
                else if (t != o.GetType())
                {
                    throw new ArgumentException("All items should be of the same type.");
                }
                this.objListItems[i++] = o;
                this.cbDDLFilter.Items.Add(this.pi.GetValue(o, null));

                // Reference comparison, so an equal but distinct default object is not matched and
                // gets put in front instead.
                if (o == DefaultValue)
                {
                    this.intDefaultIndex = i - 1;
                }
            }

            // Example: items A and B with a default that is null or lacks the property give items
            // [default, A, B] and display entries ["", A's value, B's value].
            if (this.intDefaultIndex < 0)
            {
                object[] objOldList = this.objListItems;
                this.objListItems = new object[objOldList.Length + 1];
                objOldList.CopyTo(this.objListItems, 1);
                this.objListItems[0] = DefaultValue;
                this.intDefaultIndex = 0;
                this.pi = null;

                if (DefaultValue != null)
                {
                    this.pi = DefaultValue.GetType().GetProperty(DisplayMember);
                }

                if (pi == null)
                {
                    this.cbDDLFilter.Items.Insert(0, "");
                }
                else
                {
                    this.cbDDLFilter.Items.Insert(0, this.pi.GetValue(DefaultValue, null));
                }
            }
            this.cbDDLFilter.SelectedIndex = this.intDefaultIndex;
            // The handler is attached after the first selection, so choosing the default here
            // reports no filter change.
            this.cbDDLFilter.SelectedIndexChanged += new EventHandler(this.cbDDLFilter_SelectedIndexChanged);
        }

        /// <summary>
        /// Images are centred horizontally at the top of the row; anything else is drawn as text in
        /// the combo's fore colour, and index -1 draws nothing.
        /// </summary>
        private void cbDDLFilter_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }

            object o = this.cbDDLFilter.Items[e.Index];

            e.DrawBackground();
            e.DrawFocusRectangle();
            if (o is Image)
            {
                Image img = (Image)o;
                e.Graphics.DrawImage(img, new Point((e.Bounds.Width - img.Width) / 2, e.Bounds.Y));
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(this.cbDDLFilter.ForeColor))
                {
                    e.Graphics.DrawString(o.ToString(), e.Font, brush, e.Bounds, StringFormat.GenericDefault);
                }
            }
        }

        private void cbDDLFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnFilterFieldChanged(this.objListItems[this.cbDDLFilter.SelectedIndex]);
        }

        /// <summary>
        /// The setter matches with Equals, unlike the constructor's reference test, and a null
        /// value matches a null slot; it selects only when the index differs and throws when
        /// nothing matches.
        /// </summary>
        internal override object FilterValue
        {
            get
            {
                return this.objListItems[this.cbDDLFilter.SelectedIndex];
            }
            set
            {
                bool isFound = false;
                for (int i = 0; i < this.objListItems.Length; i++)
                {
                    if (this.objListItems[i] == null)
                    {
                        if (value == null)
                        {
                            isFound = true;
                        }
                    }
                    else if (this.objListItems[i].Equals(value))
                    {
                        isFound = true;
                    }

                    if (isFound)
                    {
                        if (this.cbDDLFilter.SelectedIndex == i)
                        {
                            break;
                        }
                        this.cbDDLFilter.SelectedIndex = i;
                        break;
                    }
                }
                if (!isFound)
                {
                    throw new ArgumentException("DropDownList does not contain set value.");
                }
            }
        }        

        /// <summary>
        /// Both accessors throw NotSupportedException.
        /// </summary>
        public override string Text
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Goes through SelectedIndex, so the change handler reports the default item as if the
        /// user chose it.
        /// </summary>
        internal override void ResetFilterValue()
        {
            this.cbDDLFilter.SelectedIndex = this.intDefaultIndex;
        }
    }
}
