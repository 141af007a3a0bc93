using System;

namespace galnonia
{
	/// <summary>
	/// Summary description for CloseEventArgs.
	/// </summary>
	public class CloseEventArgs : EventArgs
	{
		/// <summary>
		/// Starts at -1, but the constructor always overwrites it.
		/// </summary>
		int nTabIndex = -1;

		/// <param name="nTabIndex">a tab index</param>
		public CloseEventArgs(int nTabIndex)
		{
			this.nTabIndex = nTabIndex;
		}

		/// <summary>
		/// Gets or sets the Index of the Tab Page
		/// </summary>
		public int TabIndex
		{
			get { return nTabIndex; }
			// Handlers can change the index after the event is raised.
			set { nTabIndex = value; }
		}
	}
}
