/*
 * Shows a link label centred inside a column header filter control. Clicking it clears the current
 * value and raises the filter-changed notification with "Click". The filter value always reads as
 * null and ignores writes.
 */
using System;
using System.Windows.Forms;

namespace DorreVia.Windows.Forms
{
    /// <summary>
    /// Control for displaying link buttons in the table header.
    /// </summary>
    partial class LinkButton : FilterControl
    {
        internal LinkButton(DataGridViewColumn Column, String Text)
        {
            InitializeComponent();
            this.Column = Column;

            llCommand.Text = Text;
            // Centres the label horizontally and keeps its vertical offset; for example, a width
            // of 200 and a label width of 55 give an x of 72.
            llCommand.Location = new System.Drawing.Point((this.Width - llCommand.Width) / 2, llCommand.Location.Y);
        }

        internal void llCommand_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            objCurrentValue = null;
            OnFilterFieldChanged("Click");
        }

        internal override void ResetFilterValue()
        {
            base.ResetFilterValue();
        }

        public override string Text
        {
            get { return llCommand.Text; }
            set
            {
                llCommand.Text = value;
                llCommand.Text = Text;
                // Re-centres because the auto-sized label's width follows its new text.
                llCommand.Location = new System.Drawing.Point((this.Width - llCommand.Width) / 2, llCommand.Location.Y);
            }
        }
        internal override object FilterValue
        {
            get
            {
                return null;
            }
            set { }
        }
    }
}
