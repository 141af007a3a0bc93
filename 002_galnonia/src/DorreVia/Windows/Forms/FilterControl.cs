using System;
using System.Windows.Forms;


namespace DorreVia.Windows.Forms
{
    /// <summary>
    /// Base User Control Class to be used to implement filters.
    /// </summary>
    internal class FilterControl : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// The column with wich the filter is associated.
        /// </summary> 
        internal DataGridViewColumn Column;

        protected object objDefaultValue;
        protected object objCurrentValue;

        /// <summary>
        /// Event that occurs when the filter was changed.
        /// </summary>
        internal event FilterFieldChangedEventHandler FilterFieldChanged;

        /// <summary> 
        /// Required designer variable.
        /// </summary> 
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary> 
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.MaximumSize = new System.Drawing.Size(500, 25);
            this.MinimumSize = new System.Drawing.Size(50, 25);
            this.Name = "FilterControl";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(200, 25);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Instantiate a new FilterControl.
        /// </summary>
        internal FilterControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Gets the filter value.
        /// </summary>
        internal virtual object FilterValue
        {
            // The base returns null and ignores sets; derived filters supply the real value.
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Resets the filter to default.
        /// </summary>
        internal virtual void ResetFilterValue()
        {
        }

        /// <summary>
        /// Notifies all listeners that the Filter value that the filter has changed.
        /// </summary>
        protected void OnFilterFieldChanged(object FilterValue)
        {
            // Listeners are notified only when at least one is attached and the new value differs
            // from the last one stored.
            if ((FilterFieldChanged != null) && !IsEqualValues(objCurrentValue, FilterValue))
            {
                // The value is stored before the event is raised, so a handler that reads the
                // stored value sees the new one.
                objCurrentValue = FilterValue;
                this.FilterFieldChanged(this,
                   new FilterFieldChangedEventArgs(this.Column, FilterValue));
            }
            else
            {
                // The value is stored even when no one listens, so a listener attached later is
                // notified only on a change from this value.
                objCurrentValue = FilterValue;
            }
        }

        /// <summary>
        /// Checks if two values are equal
        /// </summary>
        protected bool IsEqualValues(object Value1, object Value2)
        {
            // Null equals only null.
            if (Value1 == null)
            {
                return Value2 == null;
            }

            // Arrays are compared element by element because array Equals compares references; new
            // object[]{1,"a"} and another new object[]{1,"a"} count as equal.
            if (Value1 is object[])
            {
                if (Value2 is object[])
                {
                    object[] objValues1 = (object[])Value1;
                    object[] objValues2 = (object[])Value2;

                    // Arrays of different length are never equal, whatever their contents.
                    if (objValues1.Length == objValues2.Length)
                    {
                        for (int i = 0; i < objValues1.Length; i++)
                        {
                            if (!object.Equals(objValues1[i], objValues2[i]))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Other values use their type's own Equals, so boxed int 1 equals boxed int 1 but
                // not boxed long 1.
                return Value1.Equals(Value2);
            }
        }

    }
}
