/*
 * Shows the arbs of an ArbDictionary in a fixed set of columns and filters them in place, with one
 * filter control drawn over each cell of a frozen placeholder row kept at index 0. Setting
 * DataSource clears the grid, re-adds row 0, builds the filter controls and queues the source's
 * current arbs; later batches from BasicArbsChanged take the same path, and both run on the
 * dispatcher captured in the constructor. Each tracked arb keeps one row object in two maps even
 * while that row is out of Rows, so a filter pass only detaches or re-attaches rows. Filter
 * controls write into the public ArbFilter, whose FilterChanged queues a filter pass and whose
 * PropertyChanged writes values back into the controls. Sorting keeps row 0 first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Web;

namespace DorreVia.Windows.Forms
{
    /// <summary>
    /// Every column's Name equals its DataPropertyName, which lets a property name be used directly
    /// as a column name in Arb_PropertyChanged and as a key for its filter control.
    /// </summary>
    class ArbsGridViewVithFilter : DataGridView
    #region consts, delegates, events, objects, variables...
    {
        /// <summary>
        /// Raised on the dispatcher thread at the end of each filter pass that did run, after rows
        /// were detached or re-attached and re-sorted.
        /// </summary>
        internal delegate void GridFilteredEventHandler();
        internal event GridFilteredEventHandler GridFiltered;

        #region private delegates
        /// <summary>
        /// Signatures for Dispatcher.BeginInvoke, which needs a delegate whose parameters match the
        /// queued method.
        /// </summary>
        private delegate void NoArgsDelegate();
        private delegate void UpdateDelegate(List<Arb> ArbsToAdd, List<Arb> ArbsToRemove);
        #endregion

        /// <summary>
        /// Raised after a batch whose lists held at least one arb, and after a property change
        /// moved an arb's row into or out of Rows.
        /// </summary>
        internal delegate void RowsChangedEventHandler();
        internal event RowsChangedEventHandler RowsChanged;

        /// <summary>
        /// The current source; its BasicArbsChanged stays subscribed while it is set, and the
        /// DataSource setter unhooks it before taking a new one.
        /// </summary>
        private ArbDictionary adSource;
        /// <summary>
        /// Every tracked arb maps to its row and back. The row object stays in both maps while it
        /// is filtered out of Rows, so showing it again needs no rebuild. Row 0 is in neither map.
        /// </summary>
        private Dictionary<Arb, DataGridViewRow> dctArbRows = new Dictionary<Arb, DataGridViewRow>();
        private Dictionary<DataGridViewRow, Arb> dctRowArbs = new Dictionary<DataGridViewRow, Arb>();
        /// <summary>
        /// Filter controls keyed by the Name of the column they sit over; empty until
        /// AddFilterControls runs from the DataSource setter.
        /// </summary>
        private Dictionary<string, FilterControl> dctFilterControls = new Dictionary<string, FilterControl>();
        /// <summary>
        /// Each column mapped to the Arb property named by its DataPropertyName, read by reflection
        /// to fill cells and to compare values when sorting.
        /// </summary>
        private Dictionary<DataGridViewColumn, PropertyInfo> dctColumnProperties = new Dictionary<DataGridViewColumn, PropertyInfo>();
        /// <summary>
        /// The dispatcher of the thread that built the control; batch updates and filter passes are
        /// queued to it, so the control has to be built on the UI thread.
        /// </summary>
        private Dispatcher dspUI;
        private object objLock = new object();
        /// <summary>
        /// Public so callers can set criteria directly; its two events are wired in the
        /// constructor.
        /// </summary>
        public ArbFilter Filter = new ArbFilter();
        private object objFilterLock = new object();
        /// <summary>
        /// Set by OnSortCompare so Sort can tell whether the base sort raised SortCompare at all.
        /// </summary>
        private bool blnSortCompareRaised;
        #endregion

        #region " Constructors / Destructors "
        internal ArbsGridViewVithFilter()
        {
            #region Determine if the control is in design mode or run mode.
            // In a designer the constructor stops here, so no columns, dispatcher or filter
            // handlers exist there; the first test covers the WPF designer, the second the Windows
            // Forms one.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }
            #endregion
            #region Columns
            dspUI = Dispatcher.CurrentDispatcher;

            // Columns are added in this order, so their Index values run from EventName at 0 to
            // IsAvailable at 9; the cell arrays built in Update_Dispatched follow Index, not
            // DisplayIndex.
            DataGridViewColumn tmpColumn = null;

            Columns.Add("EventName", "Event");
            tmpColumn = Columns["EventName"];
            tmpColumn.DataPropertyName = "EventName";

            DataGridViewImageColumn tmpImageColumn = new DataGridViewImageColumn();
            tmpImageColumn.Name = "EventTypeIcon";
            tmpImageColumn.HeaderText = "Sport";
            tmpImageColumn.DataPropertyName = "EventTypeIcon";
            Columns.Add(tmpImageColumn);

            Columns.Add("Starts", "Starts");
            tmpColumn = Columns["Starts"];
            tmpColumn.DataPropertyName = "Starts";

            Columns.Add("Path", "Competition");
            tmpColumn = Columns["Path"];
            tmpColumn.DataPropertyName = "Path";

            Columns.Add("MinProfit", "Profit (%)");
            tmpColumn = Columns["MinProfit"];
            tmpColumn.DataPropertyName = "MinProfit";

            Columns.Add("MaxProfit", "Middle (%)");
            tmpColumn = Columns["MaxProfit"];
            tmpColumn.DataPropertyName = "MaxProfit";

            Columns.Add("NoOfBets", "Bets");
            tmpColumn = Columns["NoOfBets"];
            tmpColumn.DataPropertyName = "NoOfBets";

            tmpImageColumn = new DataGridViewImageColumn();
            tmpImageColumn.Name = "IsFavorite";
            tmpImageColumn.HeaderText = "Favorite";
            tmpImageColumn.DataPropertyName = "IsFavorite";
            Columns.Add(tmpImageColumn);

            tmpImageColumn = new DataGridViewImageColumn();
            tmpImageColumn.Name = "IsDeleted";
            tmpImageColumn.HeaderText = "Delete";
            tmpImageColumn.DataPropertyName = "IsDeleted";
            Columns.Add(tmpImageColumn);

            tmpImageColumn = new DataGridViewImageColumn();
            tmpImageColumn.Name = "IsAvailable";
            tmpImageColumn.HeaderText = "Details";
            tmpImageColumn.DataPropertyName = "IsAvailable";
            Columns.Add(tmpImageColumn);

            // Only the display order changes: Details shows first, then Favorite, Delete and
            // Sport, while each Index stays as added.
            tmpImageColumn.DisplayIndex = 0;
            Columns["IsFavorite"].DisplayIndex = 1;
            Columns["IsDeleted"].DisplayIndex = 2;
            Columns["EventTypeIcon"].DisplayIndex = 3;

            // A DataPropertyName that names no public Arb property maps to null here, and every
            // later GetValue through that entry would then fail.
            foreach (DataGridViewColumn tmpFixedColumn in Columns)
            {
                dctColumnProperties.Add(tmpFixedColumn, typeof(Arb).GetProperty(tmpFixedColumn.DataPropertyName));
            }

            #region Controls Movement

            // Each of these events can move or resize the cells of row 0, so each one re-places
            // the filter controls.
            ColumnWidthChanged += new DataGridViewColumnEventHandler(ArbsGridViewVithFilter_ColumnWidthChanged);
            ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(ArbsGridViewVithFilter_ColumnDisplayIndexChanged);
            Scroll += new ScrollEventHandler(ArbsGridViewVithFilter_Scroll);
            Resize += new EventHandler(ArbsGridViewVithFilter_Resize);
            // Wired only after the fixed columns exist, because its handler removes whatever
            // column is added; wiring it earlier would strip these columns as well.
            ColumnAdded += new DataGridViewColumnEventHandler(ArbsGridViewVithFilter_ColumnAdded);

            #endregion

            RowHeadersVisible = false;
            #endregion
            #region Filter
            // FilterChanged queues a filter pass; PropertyChanged mirrors filter values into the
            // controls, which exist only once DataSource has been set.
            Filter.FilterChanged += new ArbFilter.FilterChangedHandler(DoFilter);
            Filter.PropertyChanged += new PropertyChangedEventHandler(Filter_PropertyChanged);
            #endregion
        }
        #endregion
        #region " Cell Formatting (DataGridView) "
        /// <summary>
        /// Method overriden to prevent dummy row from being formatted.
        /// </summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            #region Method Code
            // Row 0 holds only null cells under the filter controls; the test also skips header
            // cells, whose RowIndex is -1.
            if (e.RowIndex > 0)
            {
                base.OnCellFormatting(e);
            }
            #endregion
        }
        #endregion
        #region " Sort compare, Sort (DataGridView) "
        /// <summary>
        /// Method overriden to prevent dummy row from beeing sorted.
        /// </summary>
        protected override void OnSortCompare(DataGridViewSortCompareEventArgs e)
        {
            #region Method Code
            // Recorded first, so Sort sees that the event fired even when only pairs with row 0
            // are compared.
            blnSortCompareRaised = true;
            // Row 0 sorts before every other row in either direction (the grid turns the result
            // round for a descending sort), and base sorting handles every other pair.
            if (e.RowIndex1 == 0 || e.RowIndex2 == 0)
            {
                // For example, RowIndex2 of 0 in a descending sort gives 1 * -1 = -1, which the
                // grid reverses, so row 0 still lands above the other row.
                e.SortResult = (e.RowIndex1 == 0 ? -1 : 1) * (SortOrder == SortOrder.Descending ? -1 : 1);
                e.Handled = true;
                return;
            }
            base.OnSortCompare(e);
            #endregion
        }
        /// <summary>
        /// Where the runtime sorts without raising SortCompare (Mono orders the rows by their text),
        /// the rows are put in the order OnSortCompare gives: row 0 first, then the arbs by the
        /// sorted column's property, compared as in GetIndexOfNewArb.
        /// </summary>
        public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
        {
            #region Method Code
            // Cleared before the base sort so that only comparisons made by this call count.
            blnSortCompareRaised = false;
            base.Sort(dataGridViewColumn, direction);
            if (blnSortCompareRaised == false)
            {
                // Only the fixed columns are in the map; any other column makes this lookup throw
                // KeyNotFoundException.
                PropertyInfo tmpPropertyInfo = dctColumnProperties[dataGridViewColumn];
                Func<DataGridViewRow, object> getValue = tmpRow => tmpPropertyInfo.GetValue(dctRowArbs[tmpRow], null);
                // Row 0 has no entry in dctRowArbs, so this filter leaves it out and it keeps its
                // place at the top.
                IEnumerable<DataGridViewRow> arbRows = Rows.Cast<DataGridViewRow>().Where(dctRowArbs.ContainsKey);
                // Comparer.Default orders through IComparable and puts null before any value;
                // values of two unrelated types make it throw ArgumentException.
                Comparer<object> tmpComparer = Comparer<object>.Create(Comparer.Default.Compare);
                // Each arb row is taken out and added at the end in turn, which leaves row 0 first.
                foreach (DataGridViewRow tmpRow in (direction == ListSortDirection.Ascending ? arbRows.OrderBy(getValue, tmpComparer) : arbRows.OrderByDescending(getValue, tmpComparer)).ToList())
                {
                    Rows.Remove(tmpRow);
                    Rows.Add(tmpRow);
                }
            }
            #endregion
        }
        #endregion
        #region " Event Handlers "
        #region " ArbsGridViewVithFilter_ColumnAdded "
        /// <summary>
        /// Method used to remove new column from from being added to control in designer.
        /// </summary>
        private void ArbsGridViewVithFilter_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            #region Method Code
            // Runs for any column added after construction, such as one added by the designer, so
            // the grid keeps only the columns built here.
            Columns.Remove(e.Column);
            #endregion
        }
        #endregion
        #region " Filter_PropertyChanged "
        /// <summary>
        /// Writes each changed ArbFilter value into the control over the matching column. The
        /// controls are looked up by column name, so DataSource must have been set before any
        /// filter property changes. A negative value, or fewer than 2 bets, counts as no filter and
        /// resets the control.
        /// </summary>
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            #region Method Code
            FilterControl tmpFilterControl = null;
            switch (e.PropertyName)
            {
                case "EventName":
                    tmpFilterControl = dctFilterControls["EventName"];
                    tmpFilterControl.FilterValue = Filter.EventName;
                    break;
                case "IdEventType":
                    tmpFilterControl = dctFilterControls["EventTypeIcon"];
                    if (Filter.IdEventType >= 0)
                    {
                        tmpFilterControl.FilterValue = ArbSync.AllEventTypes.GetById(Filter.IdEventType);
                    }
                    else
                    {
                        tmpFilterControl.ResetFilterValue();
                    }
                    break;
                case "MaxNoOfBets":
                    tmpFilterControl = dctFilterControls["NoOfBets"];
                    if (Filter.MaxNoOfBets >= 2)
                    {
                        tmpFilterControl.FilterValue = Filter.MaxNoOfBets;
                    }
                    else
                    {
                        tmpFilterControl.ResetFilterValue();
                    }
                    break;
                // Both bounds go to the single range control over the MinProfit column as {min,
                // max}; for example, min -1 and max 5 shows {-1, 5}, and only both below 0 resets
                // it.
                case "MinProfit":
                case "MaxProfit":
                    tmpFilterControl = dctFilterControls["MinProfit"];
                    if (Filter.MinProfit >= 0 || Filter.MaxProfit >= 0)
                    {
                        tmpFilterControl.FilterValue = new object[] { Filter.MinProfit, Filter.MaxProfit };
                    }
                    else
                    {
                        tmpFilterControl.ResetFilterValue();
                    }
                    break;
                case "OnlyDeleted":
                    tmpFilterControl = dctFilterControls["IsDeleted"];
                    tmpFilterControl.FilterValue = Filter.OnlyDeleted;
                    break;
                case "OnlyFavorites":
                    tmpFilterControl = dctFilterControls["IsFavorite"];
                    tmpFilterControl.FilterValue = Filter.OnlyFavorites;
                    break;
                // The middles-only checkbox sits over the MaxProfit column, whose header is Middle
                // (%).
                case "OnlyMiddles":
                    tmpFilterControl = dctFilterControls["MaxProfit"];
                    tmpFilterControl.FilterValue = Filter.OnlyMiddles;
                    break;
                case "Path":
                    tmpFilterControl = dctFilterControls["Path"];
                    tmpFilterControl.FilterValue = Filter.Path;
                    break;
                case "StartsOffset":
                    tmpFilterControl = dctFilterControls["Starts"];
                    if (Filter.StartsOffset >= 0)
                    {
                        // The Days are wrapped with empty text; DayOffset equality compares Days
                        // only, so this equals the list entry that has the same Days.
                        tmpFilterControl.FilterValue = new DayOffset(Filter.StartsOffset, "");
                    }
                    else
                    {
                        tmpFilterControl.ResetFilterValue();
                    }
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion
        #region " ArbsGridViewVithFilter_ColumnDisplayIndexChanged, ArbsGridViewVithFilter_ColumnWidthChanged, ArbsGridViewVithFilter_Scroll, ArbsGridViewVithFilter_Resize "
        void ArbsGridViewVithFilter_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            SetControlsDimensions();
        }

        void ArbsGridViewVithFilter_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            SetControlsDimensions();
        }

        void ArbsGridViewVithFilter_Scroll(object sender, ScrollEventArgs e)
        {
            #region //React only on horizontal scrolling
            // Row 0 is frozen, so vertical scrolling leaves it in place and only horizontal
            // scrolling moves the cells the controls sit on.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                SetControlsDimensions();
            }
            #endregion
        }

        void ArbsGridViewVithFilter_Resize(object sender, EventArgs e)
        {
            SetControlsDimensions();
        }
        #endregion
        #region " Filter control events "
        #region " DeletedOnlyChanged "
        /// <summary>
        /// Each handler below casts FilterValue to the type its control was built with in
        /// AddFilterControls; a value of any other type throws InvalidCastException.
        /// </summary>
        private void DeletedOnlyChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.OnlyDeleted = (bool)e.FilterValue;
            #endregion
        }
        #endregion
        #region " FavoritesOnlyChanged "
        private void FavoritesOnlyChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.OnlyFavorites = (bool)e.FilterValue;
            #endregion
        }
        #endregion
        #region " MaxNoOfBetsChanged "
        private void MaxNoOfBetsChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.MaxNoOfBets = (int)e.FilterValue;
            #endregion
        }
        #endregion
        #region " ProfitRangeChanged "
        private void ProfitRangeChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            // The range control yields two boxed doubles, min first and max second, as set up with
            // typeof(double).
            object[] tmpValues = (object[])e.FilterValue;
            Filter.MinProfit = (double)tmpValues[0];
            Filter.MaxProfit = (double)tmpValues[1];
            #endregion
        }
        #endregion
        #region " MiddlesOnlyChanged "
        private void MiddlesOnlyChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.OnlyMiddles = (bool)e.FilterValue;
            #endregion
        }
        #endregion
        #region " PathChanged "
        private void PathChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.Path = (string)e.FilterValue;
            #endregion
        }
        #endregion
        #region " EventNameChanged "
        private void EventNameChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.EventName = (string)e.FilterValue;
            #endregion
        }
        #endregion
        #region " StartOffsetChanged "
        private void StartOffsetChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            // The default list entry has Days -1, which Filter_PropertyChanged reads as no start
            // filter.
            Filter.StartsOffset = ((DayOffset)e.FilterValue).Days;
            #endregion
        }
        #endregion
        #region " IdEventTypeChanged "
        private void IdEventTypeChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            // A cleared sport choice gives null and is stored as -1, the value
            // Filter_PropertyChanged reads as no sport filter.
            if (e.FilterValue == null)
            {
                Filter.IdEventType = -1;
            }
            else
            {
                Filter.IdEventType = ((EventType)e.FilterValue).IdEventType;
            }
            #endregion
        }
        #endregion
        #region " ResetFilterChanged "
        /// <summary>
        /// Sent by the Reset filter link over the Details column; any PropertyChanged that Reset
        /// raises reaches the controls through Filter_PropertyChanged.
        /// </summary>
        private void ResetFilterChanged(object sender, FilterFieldChangedEventArgs e)
        {
            #region Method Code
            Filter.Reset();
            #endregion
        }
        #endregion
        #endregion
        #region " adSource_BasicArbsChanged "
        /// <summary>
        /// The source may raise this off the UI thread; BeginInvoke queues the batch on the
        /// captured dispatcher and returns at once, so the rows change later, after earlier work
        /// queued at the same priority.
        /// </summary>
        private void adSource_BasicArbsChanged(object sender, BasicArbsChangedEventArgs e)
        {
            #region Method Code
            dspUI.BeginInvoke(new UpdateDelegate(Update_Dispatched), DispatcherPriority.Normal, new object[] { e.NewBasicArbs, e.BasicArbsToDelete });
            #endregion
        }
        #endregion
        #region " Arb_PropertyChanged "
        /// <summary>
        /// Keeps a tracked arb's row current when one of its properties changes; the sender must be
        /// the Arb itself. Only properties that name a column are handled, because the column is
        /// looked up by the property name.
        /// </summary>
        private void Arb_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            #region Method Code
            #region //Try to retrieve row
            Arb tmpArb = (Arb)sender;
            DataGridViewRow tmpRow = null;
            if (dctArbRows.ContainsKey(tmpArb) == false)
            {
                return;
            }
            tmpRow = dctArbRows[tmpArb];
            #endregion
            #region //If is in the grid, check if it complies to the filter
            if (Columns.Contains(e.PropertyName))
            {
                DataGridViewColumn tmpColumn = Columns[e.PropertyName];

                // The cell is refreshed even while the row is detached, so it shows the new value
                // when a later filter pass re-attaches it.
                tmpRow.Cells[tmpColumn.Index].Value = dctColumnProperties[tmpColumn].GetValue(tmpArb, null);

                // The filter is re-checked for this arb only: a shown row that stops matching is
                // detached, and a detached row that starts matching is inserted where
                // GetIndexOfNewArb puts it, or appended when that returns -1.
                if (Rows.Contains(tmpRow))
                {
                    if (Filter.IsSatisfies(tmpArb) == false)
                    {
                        Rows.Remove(tmpRow);
                        if (!(RowsChanged == null))
                            RowsChanged();
                    }
                }
                else
                {
                    if (Filter.IsSatisfies(tmpArb) == true)
                    {
                        int intIndex = GetIndexOfNewArb(tmpArb);

                        if (intIndex < 0)
                        {
                            Rows.Add(tmpRow);
                        }
                        else
                        {
                            Rows.Insert(intIndex, tmpRow);
                        }

                        if (!(RowsChanged == null))
                            RowsChanged();
                    }
                }
            }
            #endregion
            #endregion
        }
        #endregion
        #region " Update "
        /// <summary>
        /// Queues the batch the same way adSource_BasicArbsChanged does, so the caller returns
        /// before any row changes.
        /// </summary>
        private void Update(List<Arb> ArbsToAdd, List<Arb> ArbsToRemove)
        {
            #region Method Code
            dspUI.BeginInvoke(new UpdateDelegate(Update_Dispatched), DispatcherPriority.Normal, new object[] { ArbsToAdd, ArbsToRemove });
            #endregion
        }
        #endregion
        #region " Update_Dispatched "
        /// <summary>
        /// Applies one batch on the dispatcher thread, removals first and then additions.
        /// blnRowsChanged follows the input counts, so a batch holding only unknown or already
        /// tracked arbs still raises RowsChanged.
        /// </summary>
        private void Update_Dispatched(List<Arb> ArbsToAdd, List<Arb> ArbsToRemove)
        {
            #region Method Code
            bool blnRowsChanged;
            lock (objLock)
            {

                blnRowsChanged = false;

                #region //Remove rows
                if (ArbsToRemove != null)
                {
                    blnRowsChanged = ArbsToRemove.Count > 0;
                    foreach (Arb tmpArb in ArbsToRemove)
                    {
                        #region //Find row in current rows
                        // Removal matches by EventBetSignature, not by reference, so a new Arb
                        // carrying a tracked arb's signature removes that tracked arb; only the
                        // first match is taken.
                        Arb tmpFoundArb = null;
                        foreach (Arb tmpTrackedArb in dctArbRows.Keys)
                        {
                            if (tmpTrackedArb.EventBetSignature == tmpArb.EventBetSignature)
                            {
                                tmpFoundArb = tmpTrackedArb;
                                // The break ends the scan of dctArbRows.Keys before the dictionary
                                // is changed below.
                                break;
                            }
                        }
                        #endregion
                        #region //Remove row from grid
                        if (tmpFoundArb != null)
                        {
                            DataGridViewRow tmpRow = dctArbRows[tmpFoundArb];
                            if (Rows.Contains(tmpRow))
                            {
                                Rows.Remove(tmpRow);
                            }
                            dctArbRows.Remove(tmpFoundArb);
                            dctRowArbs.Remove(tmpRow);
                            // Unhooked so that later changes to a removed arb no longer reach
                            // Arb_PropertyChanged.
                            tmpFoundArb.PropertyChanged -= new PropertyChangedEventHandler(Arb_PropertyChanged);
                        }
                        #endregion
                    }
                }
                #endregion

                #region //Add rows
                if (ArbsToAdd != null)
                {
                    blnRowsChanged = blnRowsChanged || ArbsToAdd.Count > 0;
                    bool blnListIsSorted = true;
                    DataGridViewCell cellCurrent = null;
                    int intDisplayOffset = -1;

                    // Up to 10 arbs are each inserted at their sorted place; more than 10 are
                    // appended and then sorted once by ReSort, so a batch of 11 costs one sort
                    // instead of 11 scans in GetIndexOfNewArb. The selected row's offset is saved
                    // first so that ReSort can scroll back to it.
                    if (ArbsToAdd.Count > 10)
                    {
                        blnListIsSorted = false;
                        intDisplayOffset = GetCurrentCell(out cellCurrent);
                    }

                    foreach (Arb tmpArb in ArbsToAdd)
                    {
                        // An arb that is already tracked is skipped, so a repeated arb gets no
                        // second row.
                        if (dctArbRows.ContainsKey(tmpArb) == false)
                        {
                            // Values are read in column Index order, which is the order Rows.Add
                            // fills an object[] into cells.
                            object[] objCells = new object[Columns.Count];
                            for (int intCounter = 0; intCounter < Columns.Count; intCounter++)
                            {
                                DataGridViewColumn tmpColumn = Columns[intCounter];
                                objCells[intCounter] = dctColumnProperties[tmpColumn].GetValue(tmpArb, null);
                            }
                            int intRowIndex = -1;
                            DataGridViewRow newRow = null;
                            if (Filter.IsSatisfies(tmpArb))
                            {
                                if (blnListIsSorted)
                                {
                                    intRowIndex = GetIndexOfNewArb(tmpArb);
                                    if (intRowIndex < 0)
                                    {
                                        intRowIndex = Rows.Add(objCells);
                                    }
                                    else
                                    {
                                        Rows.Insert(intRowIndex, objCells);
                                    }
                                }
                                else
                                {
                                    intRowIndex = Rows.Add(objCells);
                                }
                                newRow = Rows[intRowIndex];
                            }
                            else
                            {
                                // An arb that fails the filter still gets a row, made by adding
                                // and then removing it, so a later pass can re-attach it with its
                                // values already filled.
                                intRowIndex = Rows.Add(objCells);
                                newRow = Rows[intRowIndex];
                                Rows.Remove(newRow);
                            }
                            dctArbRows.Add(tmpArb, newRow);
                            dctRowArbs.Add(newRow, tmpArb);
                            tmpArb.PropertyChanged += new PropertyChangedEventHandler(Arb_PropertyChanged);
                        }
                    }
                    if (blnListIsSorted == false)
                    {
                        ReSort(cellCurrent, intDisplayOffset);
                    }
                }
                #endregion
                #region //Raise RowsChanged
                // Raised while the lock is still held, on the dispatcher thread.
                if (blnRowsChanged && (!(RowsChanged == null)))
                    RowsChanged();
                #endregion
            }
            #endregion
        }
        #endregion
        #region " GetIndexOfNewArb "
        /// <summary>
        /// Returns the index where an arb belongs under the current sort, or -1 to append it. The
        /// scan starts at 1 to skip row 0 and returns the first row whose value the new value sorts
        /// before, so equal values go after existing ones. For example, ascending values 2, 5 and 9
        /// in rows 1 to 3 with a new value of 6 give 1, 1 and then -1, so 3 is returned.
        /// </summary>
        private int GetIndexOfNewArb(Arb NewArb)
        {
            #region Method Code
            #region //No column sorted?
            if (SortedColumn == null)
            {
                return -1;
            }
            #endregion
            #region //Find position of the row
            PropertyInfo tmpPropertyInfo = dctColumnProperties[SortedColumn];
            object tmpNewArbProperty = tmpPropertyInfo.GetValue(NewArb, null);
            for (int intCounter = 1; intCounter < Rows.Count; intCounter++)
            {
                int intResult = Comparer.Default.Compare(tmpNewArbProperty, tmpPropertyInfo.GetValue(dctRowArbs[Rows[intCounter]], null));
                // Any SortOrder other than Descending, None included, is scanned as ascending.
                if (SortOrder == SortOrder.Descending)
                {
                    intResult *= -1;
                }
                if (intResult < 0)
                {
                    return intCounter;
                }
            }
            return -1;
            #endregion
            #endregion
        }
        #endregion
        #region " AddDummyRow "
        /// <summary>
        /// This method is used to add a dummy "invisible" row to the grid, Index 0.  It's used for placing the filter controls, since otherwise they can't be moved in the control.
        /// </summary>
        private void AddDummyRow()
        {
            #region Method Code
            // Row 0 has to be added before any data row; its null cells show nothing, and
            // OnCellFormatting skips them.
            Rows.Add(new object[Columns.Count]);
            // This height sets the filter controls' height, 25 after SetControlsDimensions takes 2
            // pixels off.
            Rows[0].Height = 27;
            Rows[0].Resizable = DataGridViewTriState.False;
            // Frozen keeps row 0 on top while the arb rows scroll vertically.
            Rows[0].Frozen = true;
            #endregion
        }
        #endregion
        #region " AddFilterControls "
        /// <summary>
        /// This method creates/places the filter controls for the grid.
        /// </summary>
        private void AddFilterControls()
        {
            #region Method Code
            // The guard lets DataSource be set again without a second set of controls, whose
            // duplicate keys would make Add throw. Each control starts hidden until
            // SetControlsDimensions finds its cell.
            if (dctFilterControls.Count == 0)
            {
                FilterControl tmpControl = new StringFilter(Columns["EventName"], "");
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(EventNameChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("EventName", tmpControl);

                tmpControl = new DropDownListFilter(Columns["EventTypeIcon"], ArbSync.AllEventTypes.Basic, "Icon", null);
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(IdEventTypeChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("EventTypeIcon", tmpControl);

                // The first entry, Days -1 with empty text, is the no-filter default.
                Collection<DayOffset> days = new Collection<DayOffset>();
                DayOffset tmpDefault = new DayOffset(-1, "");
                days.Add(tmpDefault);
                days.Add(new DayOffset(1, "Next 24 hours"));
                days.Add(new DayOffset(3, "Next 3 days"));
                days.Add(new DayOffset(7, "Next 7 days"));

                tmpControl = new DropDownListFilter(Columns["Starts"], days, "Text", tmpDefault);
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(StartOffsetChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("Starts", tmpControl);

                tmpControl = new StringFilter(Columns["Path"], "");
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(PathChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("Path", tmpControl);

                // Both bounds start at -1, the range that Filter_PropertyChanged treats as no
                // filter.
                tmpControl = new NumericFromToFilter(Columns["MinProfit"], new object[] { (double)-1, (double)-1 }, typeof(double), "to");
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(ProfitRangeChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("MinProfit", tmpControl);

                tmpControl = new CheckBoxFilter(Columns["MaxProfit"], "", false);
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(MiddlesOnlyChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("MaxProfit", tmpControl);

                // Starts at -1, below the 2 bets from which Filter_PropertyChanged shows a value.
                tmpControl = new NumericFilter(Columns["NoOfBets"], -1, typeof(int), "Up to ");
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(MaxNoOfBetsChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("NoOfBets", tmpControl);

                tmpControl = new CheckBoxFilter(Columns["IsFavorite"], "", false);
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(FavoritesOnlyChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("IsFavorite", tmpControl);

                tmpControl = new CheckBoxFilter(Columns["IsDeleted"], "", false);
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(DeletedOnlyChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("IsDeleted", tmpControl);

                // The Details column holds the Reset filter link instead of a filter.
                tmpControl = new LinkButton(Columns["IsAvailable"],"Reset filter");
                tmpControl.FilterFieldChanged += new FilterFieldChangedEventHandler(ResetFilterChanged);
                tmpControl.Visible = false;
                this.Controls.Add(tmpControl);
                dctFilterControls.Add("IsAvailable", tmpControl);  

                SetControlsDimensions();
            }
            #endregion
        }
        #endregion
        #region " SetControlsDimensions "
        /// <summary>
        /// Places each control over its column's cell in row 0. GetCellDisplayRectangle with
        /// cutOverflow false gives the whole cell, and a width of 0 when the column is off screen,
        /// which hides the control. With no controls yet, as before DataSource is set, the loop
        /// does nothing.
        /// </summary>
        private void SetControlsDimensions()
        {
            #region Method Code
            DataGridViewColumn tmpColumn = null;
            foreach (FilterControl tmpControl in dctFilterControls.Values)
            {
                tmpColumn = tmpControl.Column;
                // DisplayIndex is -1 for a column no longer in the grid.
                if (tmpColumn.DisplayIndex >= 0)
                {
                    System.Drawing.Rectangle rectTmp = GetCellDisplayRectangle(tmpColumn.Index, 0, false);
                    if (rectTmp.Width > 0)
                    {
                        // The 1-pixel inset on each side leaves the cell's grid lines uncovered.
                        // For example, a cell at X 100, Y 20, 80 wide and 27 high, whose rectangle
                        // width equals the column width, gives a control at (101, 21) sized 78 by
                        // 25.
                        tmpControl.Location = new System.Drawing.Point(rectTmp.Location.X + 1 + rectTmp.Width - tmpColumn.Width, rectTmp.Location.Y + 1);
                        tmpControl.Size = new System.Drawing.Size(tmpColumn.Width - 2, rectTmp.Size.Height - 2);
                        tmpControl.Visible = true;
                    }
                    else
                    {
                        tmpControl.Visible = false;
                    }
                }
                else
                {
                    tmpControl.Visible = false;
                }
            }
            #endregion
        }
        #endregion
        #region " GetCurrentCell "
        /// <summary>
        /// Takes the first selected cell, or else the first cell of the first selected row, and
        /// returns its row's offset from the first displayed scrolling row, or -1. A selection
        /// whose row is not on screen is dropped. For example, selected row 15 with row 10 first
        /// displayed gives 5.
        /// </summary>
        private int GetCurrentCell(out DataGridViewCell cellCurrent)
        {
            #region Method Code
            cellCurrent = null;
            if (SelectedCells.Count > 0)
            {
                cellCurrent = SelectedCells[0];
            }
            else if (SelectedRows.Count > 0)
            {
                cellCurrent = SelectedRows[0].Cells[0];
            }
            if (cellCurrent != null)
            {
                if (cellCurrent.OwningRow.Displayed == false)
                {
                    cellCurrent = null;
                }
            }
            int intDisplayOffset = -1;
            if (cellCurrent != null)
            {
                intDisplayOffset = cellCurrent.OwningRow.Index - FirstDisplayedScrollingRowIndex;
            }
            return intDisplayOffset;
            #endregion
        }
        #endregion
        #region " ReSort "
        /// <summary>
        /// Re-applies the current sort through the Sort override, then scrolls so the saved row
        /// sits at its old offset. For example, if that row moved to index 30 and its offset was 5,
        /// row 25 becomes the first displayed row.
        /// </summary>
        private void ReSort(DataGridViewCell cellCurrent, int intDisplayOffset)
        {
            #region Method Code
            if ((SortedColumn != null) && (SortOrder != SortOrder.None))
            {
                ListSortDirection listSortDirection = ListSortDirection.Ascending;
                if (SortOrder == SortOrder.Descending)
                {
                    listSortDirection = ListSortDirection.Descending;
                }
                Sort(SortedColumn, listSortDirection);
                if ((cellCurrent != null) && (intDisplayOffset >= 0) && (Rows.Contains(cellCurrent.OwningRow)))
                {
                    #region //Scroll to row
                    intDisplayOffset = cellCurrent.OwningRow.Index - intDisplayOffset;
                    // Kept at least 1, the first row after frozen row 0; the Rows.Count check
                    // keeps the index in range.
                    if (intDisplayOffset < 1)
                    {
                        intDisplayOffset = 1;
                    }
                    if (Rows.Count > intDisplayOffset)
                    {
                        FirstDisplayedScrollingRowIndex = intDisplayOffset;
                    }
                    #endregion
                }
            }
            #endregion
        }
        #endregion
        #region " DoFilter "
        private void DoFilter()
        {
            #region Method Code
            // FilterChanged may be raised on any thread; the pass itself runs later on the
            // dispatcher.
            dspUI.BeginInvoke(new NoArgsDelegate(DoFilter_Dispatched), DispatcherPriority.Normal, new object[] { });
            #endregion
        }

        private void DoFilter_Dispatched()
        {
            #region Method Code
            lock (objFilterLock)
            {
                // IsChanged is cleared before the pass, so further queued calls that find it false
                // return without doing any work.
                if (Filter.IsChanged == false)
                {
                    return;
                }

                Filter.IsChanged = false;

                DataGridViewCell cellCurrent = null;
                int intDisplayOffset = GetCurrentCell(out cellCurrent);

                #region //Process arbs
                DataGridViewRow tmpRow = null;
                // The loop changes Rows only, never dctArbRows, so its Keys can be enumerated
                // while rows move.
                foreach (Arb tmpArb in dctArbRows.Keys)
                {
                    tmpRow = dctArbRows[tmpArb];
                    if (Rows.Contains(tmpRow))
                    {
                        if (Filter.IsSatisfies(tmpArb) == false)
                        {
                            Rows.Remove(tmpRow);
                        }
                    }
                    else
                    {
                        if (Filter.IsSatisfies(tmpArb))
                        {
                            // Re-attached rows are appended; ReSort moves them into place when a
                            // column is sorted, and otherwise they stay at the end.
                            Rows.Add(tmpRow);
                        }
                    }
                }
                #endregion
                #region //Sort
                ReSort(cellCurrent, intDisplayOffset);
                #endregion
                #region //Raise GridFiltered
                if (!(GridFiltered == null))
                    GridFiltered();
                #endregion
            }
            #endregion
        }
        #endregion
        #endregion
        #region " Functions "
        #region " ArbsGridViewVithFilter functions "
        /// <summary>
        /// Row 0 and any row not built from an arb are not in dctRowArbs, so the indexer throws
        /// KeyNotFoundException for them.
        /// </summary>
        internal Arb GetByRow(DataGridViewRow Row)
        {
            #region Method Code
            return dctRowArbs[Row];
            #endregion
        }
        /// <summary>
        /// Index 0 is the placeholder row and has no arb.
        /// </summary>
        internal Arb GetByRowIndex(int RowIndex)
        {
            #region Method Code
            return GetByRow(Rows[RowIndex]);
            #endregion
        }
        /// <summary>
        /// Returns null for an unknown name, and for every name before DataSource has created the
        /// controls.
        /// </summary>
        internal FilterControl GetByColumnName(string ColumnName)
        {
            #region Method Code
            if (dctFilterControls.ContainsKey(ColumnName))
            {
                return dctFilterControls[ColumnName];
            }
            return null;
            #endregion
        }
        #endregion
        #endregion
        #region " Properties "
        #region " ArbsGridViewVithFilter properties "
        #region " DataSource "
        /// <summary>
        /// Gets back the ArbDictionary; setting any other value, null included, makes the setter
        /// throw.
        /// </summary>
        internal object DataSource
        {
            #region Method Code
            get
            {
                return adSource;
            }
            set
            {
                if (value is ArbDictionary)
                {
                    // A source set before, and its arbs, are let go. Row 0 must be re-added after
                    // clearing, before any data row.
                    if (adSource != null)
                        adSource.BasicArbsChanged -= new ArbDictionary.BasicArbsChangedDelegate(adSource_BasicArbsChanged);
                    foreach (Arb tmpArb in dctArbRows.Keys)
                        tmpArb.PropertyChanged -= new PropertyChangedEventHandler(Arb_PropertyChanged);
                    Rows.Clear();
                    dctArbRows.Clear();
                    dctRowArbs.Clear();
                    // AddFilterControls, run next, sizes the controls from row 0's cells, so row 0
                    // has to exist first.
                    AddDummyRow();
                    adSource = ((ArbDictionary)(value));
                    AddFilterControls();
                    List<Arb> tmpList = adSource.GetBasicArbs();
                    adSource.BasicArbsChanged += new ArbDictionary.BasicArbsChangedDelegate(adSource_BasicArbsChanged);
                    // Update only queues this list, so the initial rows appear after the setter
                    // returns, once the dispatcher runs the batch.
                    Update(tmpList, null);
                }
                else
                {
                    throw new ArgumentException("DataSource must be of type ArbDictionary.");
                }
            }
            #endregion
        }
        #endregion
        #region " FullCount "
        internal int FullCount
        {
            #region Method Code
            get
            {
                // Counts every tracked arb, whether shown or filtered out.
                return dctArbRows.Count;
            }
            #endregion
        }
        #endregion
        #region " FilteredCount "
        internal int FilteredCount
        {
            #region Method Code
            get
            {
                // Leaves out placeholder row 0; for example, 12 rows in Rows means 11 arbs pass
                // the filter.
                return (Rows.Count - 1);
            }
            #endregion
        }
        #endregion
        #endregion
        #endregion
        #region " DayOffset (class) "
        /// <summary>
        /// One choice in the Starts drop-down; Days of -1 means no start filter. Equality compares
        /// Days only and ignores Text.
        /// </summary>
        private class DayOffset
        {
            private string strText;
            private int intDays;
            internal DayOffset(int Days, string Text)
            {
                strText = Text;
                intDays = Days;
            }
            public int Days
            {
                get
                {
                    return intDays;
                }
            }
            public string Text
            {
                get
                {
                    return strText;
                }
            }
            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is DayOffset))
                {
                    return false;
                }
                else
                {
                    return ((DayOffset)obj).intDays == this.intDays;
                }
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
        #endregion
    }
}
