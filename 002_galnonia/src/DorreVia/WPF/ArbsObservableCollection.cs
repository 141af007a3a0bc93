/*
 * Mirrors the basic arbs of an ArbDictionary as a WPF-bindable collection and exposes its default
 * view, filtered by an ArbFilter. The constructor loads the current list and subscribes to the
 * dictionary's change event and to each arb's PropertyChanged. It then attaches the filter
 * predicate to the view. Every batch of added and removed arbs flows through Update, which raises
 * one notification per item for small batches and a single Reset for batches of 20 or more. Filter
 * changes are queued on the dispatcher and merged through the filter's IsChanged flag before the
 * view is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Threading;

namespace DorreVia.WPF
{
    /// <summary>
    /// Observable collection of arbs kept in sync with an ArbDictionary, exposing a filtered default view.
    /// Large updates are applied in bulk and reported as a single reset notification.
    /// </summary>
    internal class ArbsObservableCollection : ObservableCollection<Arb>
    {
        /// <summary>
        /// Dictionary whose BasicArbsChanged events drive every add and remove after construction.
        /// </summary>
        private ArbDictionary adSource;
        /// <summary>
        /// Default view of this collection; it is created after the initial load, so the first
        /// Update runs before any filter is attached.
        /// </summary>
        internal ICollectionView View;
        private object objLock = new object();
        public ArbFilter Filter = new ArbFilter();
        /// <summary>
        /// Guards DoFilter_Dispatched only; Update is guarded separately by objLock.
        /// </summary>
        private object objFilterLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ArbsObservableCollection"/> class.
        /// </summary>
        internal ArbsObservableCollection(ArbDictionary Source)
        {
            this.adSource = Source;
            List<Arb> lstBasicArbs = this.adSource.GetBasicArbs();
            this.adSource.BasicArbsChanged += new ArbDictionary.BasicArbsChangedDelegate(adSource_BasicArbsChanged);
            // The initial load passes null for removals, which Update skips.
            Update(lstBasicArbs, null);
            this.View = CollectionViewSource.GetDefaultView(this);
            this.View.Filter = new Predicate<object>(this.Filter.IsSatisfies);
            this.Filter.FilterChanged += new ArbFilter.FilterChangedHandler(DoFilter);

        }

        private void adSource_BasicArbsChanged(object sender, BasicArbsChangedEventArgs e)
        {
            Update(e.NewBasicArbs, e.BasicArbsToDelete);
        }

        private void Update(List<Arb> ArbsToAdd, List<Arb> ArbsToRemove)
        {
            // Handlers are attached to new arbs and detached from removed ones before the list
            // changes, so an arb leaving the collection stops raising Replace notifications.
            // iTotal sums both lists: 5 removals and 10 additions give 15, below 20, so each
            // change is reported individually; 12 and 8 give 20 and take the bulk path.
            int iTotal = 0;
            if (ArbsToAdd != null)
            {
                iTotal = iTotal + ArbsToAdd.Count;
                foreach (Arb a in ArbsToAdd)
                {
                    a.PropertyChanged += new PropertyChangedEventHandler(a_PropertyChanged); 
                }

            }
            if (ArbsToRemove != null)
            {
                iTotal = iTotal + ArbsToRemove.Count;
                foreach (Arb a in ArbsToRemove)
                {
                    // A new delegate over the same method and target compares equal, so this
                    // detaches the handler added in the branch above.
                    a.PropertyChanged -= new PropertyChangedEventHandler(a_PropertyChanged);
                }
            }
            lock (objLock ) // no need to reenter
            {
                if (iTotal < 20) //in case where all bets are changed we don't have notification reset event
                {
                    if (ArbsToRemove != null)
                    {
                        ArbsToRemove.ForEach(arb => this.Remove(arb));
                    }
                    if (ArbsToAdd != null)
                    {
                        ArbsToAdd.ForEach(arb => this.Add(arb));
                    }
                }
                else
                {

                    if (ArbsToRemove != null)
                    {
                        // Items is the inner list, so these changes raise no CollectionChanged of
                        // their own; the single Reset below tells listeners to rebuild from the
                        // whole list.
                        ArbsToRemove.ForEach(arb => this.Items.Remove(arb));
                    }
                    if (ArbsToAdd != null)
                    {
                        ArbsToAdd.ForEach(arb => this.Items.Add(arb));
                    }
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }

        }

        /// <summary>
        /// Reports a changed arb as replaced by itself, so bound views pick up its new property
        /// values without a structural change.
        /// </summary>
        private void a_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnCollectionChanged(
                   new NotifyCollectionChangedEventArgs(
                       System.Collections.Specialized.NotifyCollectionChangedAction.Replace,
                       sender, 
                       sender));
        }

        internal void ResetFilter()
        {
            this.Filter.Reset();
        }

        private void DoFilter()
        {
            // Queues the refresh on the current thread's dispatcher instead of refreshing at once,
            // so several filter changes can be served by one refresh.
            Dispatcher.CurrentDispatcher.BeginInvoke(new NoArgsDelegate(DoFilter_Dispatched), DispatcherPriority.Normal);
        }

        private void DoFilter_Dispatched()
        {
            bool booLocked = false;
            try
            {
                // This overload takes a lockTaken flag, so the finally block releases the monitor
                // only when it was actually acquired.
                Monitor.Enter(this.objFilterLock, ref booLocked);
                // Clearing the flag before Refresh means later queued calls, with no new change in
                // between, return here without refreshing again.
                if (!this.Filter.IsChanged) return;
                this.Filter.IsChanged = false;
                this.View.Refresh();
            }
            finally
            {
                if (booLocked) Monitor.Exit(this.objFilterLock);
            }

        }
        private delegate void NoArgsDelegate();
    }
}
