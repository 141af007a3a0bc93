/*
 * Extends BindingList<T> with filtering, sorting by one property and an optional primary-key
 * index. lstOriginalList holds every added item in insertion order. The visible base list holds
 * only the items that pass FilterFunction, each placed at its sorted position by IndexOfNewItem.
 * Items implementing INotifyPropertyChanged are watched, so a property change can show or hide
 * them under the current filter. ArbsBindingList feeds it Arb objects from an ArbDictionary, keyed
 * by IdArb, and reapplies its ArbFilter on the dispatcher whenever the filter reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DorreVia.Windows.Forms;
using System.Reflection;

namespace DorreVia.Windows.Forms
{
#region class FDBindingList

  internal class FDBindingList<PKT, T>: BindingList<T>
  {
    /// <summary>
    /// Taken by Add, Clear, ApplySortCore, SetFilter and ResetFilter; Remove does not take it.
    /// </summary>
    private object                       objLock             = new object();    
    private List<T>                      lstOriginalList     = new List<T>();
    /// <summary>
    /// Null unless a primary key property name was given. Add, Remove and Clear check for null, but
    /// Find needs one of the constructors that take a property name.
    /// </summary>
    private Dictionary<PKT, T>           dctPrimaryKey;
    private PropertyInfo                 piPK;

    private bool                         isSortedValue;
    private ListSortDirection            sortDirection;
    private PropertyDescriptor           sortProperty;

    internal delegate bool                FilterFunctionDelegate(T item);
    private FilterFunctionDelegate        FilterFunction;
    
    #region Constructors

    internal FDBindingList()
      : base()
    {
    }

    /// <summary>
    /// Items given here go only to the visible list, not to lstOriginalList, so a later ResetFilter
    /// rebuilds without them.
    /// </summary>
    internal FDBindingList(IList<T> items)
      : base(items)
    {      
    }

    internal FDBindingList(string PrimaryKeyPropName)
    {
      InitializePK(PrimaryKeyPropName);
    }

    internal FDBindingList(string PrimaryKeyPropName, IList<T> items)
      : base(items)
    {
      InitializePK(PrimaryKeyPropName);

      foreach (T item in items)
      {
        // Each key is read by reflection and cast to PKT; a duplicate key throws. These items also
        // stay out of lstOriginalList.
        dctPrimaryKey.Add((PKT)piPK.GetValue(item, null), item);
      }
    }

    private void InitializePK(string PrimaryKeyPropName)
    {
      // The lookup covers public properties and is case-sensitive; a missing property makes the
      // constructor throw.
      piPK = typeof(T).GetProperty(PrimaryKeyPropName);
      if (piPK == null)
      {
        throw new ArgumentException("Type: " + typeof(T).ToString() + " does not contain property: " + PrimaryKeyPropName);
      }

      dctPrimaryKey = new Dictionary<PKT, T>();
    }

    #endregion

    #region Sorting

    protected override PropertyDescriptor SortPropertyCore
    {
      get { return sortProperty; }
    }

    protected override ListSortDirection SortDirectionCore
    {
      get { return sortDirection; }
    }
    
    protected override bool SupportsSortingCore
    { 
      get { return true; } // must be true for sorting to work, at least if you want it to work from the DataGridView
    }

    protected override bool IsSortedCore
    {
      get { return isSortedValue; }
    } 

    internal bool SupportsAdvancedSorting
    {
      get { return false; }
    }

    #endregion

    #region Add/Remove items

    internal new void Add(T item)
    {
      lock (objLock)
      {
        if (dctPrimaryKey != null) 
          dctPrimaryKey.Add((PKT)piPK.GetValue(item, null), item);
        
        lstOriginalList.Add(item);
        
        // The item always enters lstOriginalList, but it becomes visible only when no filter is
        // set or the filter passes it. With a sort applied, it goes before the first visible item
        // that compares greater; otherwise it goes at the end.
        if (FilterFunction == null || FilterFunction(item))
        {          
          int Index = IndexOfNewItem(item);
          if (Index < 0)
          {
            base.Add(item);
          }
          else
          {
            base.Insert(Index, item);
          }
        }

        // The subscription lets FDBindingList_PropertyChanged move the item into or out of view
        // when its values change.
        if (item is INotifyPropertyChanged)
          ((INotifyPropertyChanged)item).PropertyChanged += new PropertyChangedEventHandler(FDBindingList_PropertyChanged);
      }
    }

    internal new void Remove(T item)
    {
      if (dctPrimaryKey != null)
        dctPrimaryKey.Remove((PKT)piPK.GetValue(item, null));

      lstOriginalList.Remove(item);
      // Removing an item that the filter had hidden leaves the visible list unchanged.
      base.Remove(item);

      if (item is INotifyPropertyChanged)
        ((INotifyPropertyChanged)item).PropertyChanged -= new PropertyChangedEventHandler(FDBindingList_PropertyChanged);
    }

    internal void AddNew()
    {
      throw new NotSupportedException();
    }

    internal void CancelNew(int Index)
    {
      throw new NotSupportedException();
    }

    internal new void Clear()
    {
      lock (objLock)
      {
        if (dctPrimaryKey != null)
          dctPrimaryKey.Clear();

        // Handlers are detached before clearing, so cleared items no longer call back into this
        // list.
        foreach (T item in lstOriginalList)
          if (item is INotifyPropertyChanged)
            ((INotifyPropertyChanged)item).PropertyChanged -= new PropertyChangedEventHandler(FDBindingList_PropertyChanged);
        lstOriginalList.Clear();
        base.Clear();
      }
    }

    internal new bool Contains(T item)
    {
      return lstOriginalList.Contains(item);
    }

    internal new void Insert(int index, T item)
    {
      throw new NotSupportedException();
    }

    internal new void RemoveAt(int index)
    {
      throw new NotSupportedException();
    }

    internal T Find(PKT PrimaryKey)
    {
      // Returns default(T), which is null for reference types, when the key is absent.
      if (dctPrimaryKey.ContainsKey(PrimaryKey))
      {
        return dctPrimaryKey[PrimaryKey];
      }      
      
      return default(T);
    }

    #endregion

    #region Sort methods

    protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
    {
      sortProperty     = prop;
      sortDirection    = direction;

      if (sortProperty == null) return;
      
      lock (objLock)
      {
        // The cast holds for the List<T> created by the parameterless base constructor; a list
        // passed to the IList<T> constructor must itself be a List<T>.
        List<T> items = (List<T>)this.Items;
        //sort in place
        items.Sort(delegate(T t1, T t2) { return Compare(t1, t2); });
        isSortedValue = true;
      }
      
      // One Reset notification tells bound controls to redraw everything, since the in-place sort
      // raised no per-item events.
      OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    /// <remarks>
    /// This opens up untyped calls and casts to be made on the specific object passed, in exchange for the 
    /// ability to do object specific sorts. Even though this is possible because all objects derive from the .Net 
    /// object type - if a type-less list was being sorted, it would make sense to retain the option of having a generic 
    /// sort solution.
    /// </remarks>
    private int Compare(T t1, T t2)
    {
      if (sortProperty == null) return 0;	      

      object t1PropertyValue = t1 == null ? null : sortProperty.GetValue(t1);
      object t2PropertyValue = t2 == null ? null : sortProperty.GetValue(t2);
      
      return CompareValues(t1PropertyValue, t2PropertyValue);            
    }

    private int CompareValues(object t1PropertyValue, object t2PropertyValue)
    {
      int compareValue;
      if (t1PropertyValue == null)
      {
        if (t2PropertyValue == null) // nulls are equal
          compareValue = 0;
        else
          compareValue = -1; // first value null, second isn't
      }
      else //t1 is not null
      {
        // Null sorts before non-null. IComparable values use CompareTo, and everything else
        // compares by ToString text. Ascending example: null vs 3 gives -1, and 5 vs 3 gives 1;
        // descending flips these to 1 and -1.
        compareValue = t2PropertyValue == null
          ? 1 // second property is null, but this isn't
          : t1PropertyValue is IComparable
            ? ((IComparable)t1PropertyValue).CompareTo(t2PropertyValue)
            : t1PropertyValue.ToString().CompareTo(t2PropertyValue.ToString());
      }

      // Invert Comparison if descending sort
      if (sortDirection == ListSortDirection.Descending)
        compareValue *= -1;

      return compareValue;
    }

    protected override void RemoveSortCore()
    {
      // Only the sort state is cleared; the items keep their current order.
      sortDirection = ListSortDirection.Ascending;
      sortProperty = null;
      isSortedValue = false;
    }

    internal void ApplySort(string SortProperty, ListSortDirection SortDirection)
    {
      PropertyDescriptorCollection ItemProps = TypeDescriptor.GetProperties(typeof(T));      
      // Find is called with ignoreCase false, so 'idarb' does not match a property named 'IdArb'.
      sortProperty = ItemProps.Find(SortProperty, false);
      sortDirection = SortDirection;

      if (sortProperty != null)
        ApplySortCore(sortProperty, sortDirection);      
      else
        throw new ArgumentException("Type: " + typeof(T).ToString() + " does not implement property: " + SortProperty);
    }

    internal void RemoveSort()
    {
      RemoveSortCore();
    }

    #endregion

    #region filter methods

    internal void SetFilter(FilterFunctionDelegate filter)
    {
      // A null filter is handled by ResetFilter, which shows every original item.
      if (filter == null)
      {
        ResetFilter();
        return;
      }

      int Index;
      lock (objLock)
      {
        FilterFunction = filter;
        // Walks every original item. Passing items that are not yet visible are inserted at their
        // sorted place, and failing items are removed. Visible items that still pass keep their
        // position.
        foreach (T item in lstOriginalList)
        {
          if (FilterFunction(item))
          {
            if (!base.Contains(item))
            {
              Index = IndexOfNewItem(item);
              if (Index < 0)
              {
                base.Add(item);
              }
              else
              {
                base.Insert(Index, item);
              }
            }
          }
          else
          {
            base.Remove(item);
          }
        }
      }
    }

    internal void ResetFilter()
    {
      lock (objLock)
      {
        FilterFunction = null;
        // Rebuilds from lstOriginalList in insertion order, then re-sorts; with no sort property
        // set, bound controls are told of the rebuilt list instead.
        Items.Clear();
        lstOriginalList.ForEach(a => Items.Add(a));
      }

      if (sortProperty == null)
        ResetBindings();
      else
        ApplySortCore(sortProperty, sortDirection);
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Scans the visible items in order for the first one whose sort value compares greater than
    /// the new item's. Ascending example with visible values 1, 3, 5 and a new value 3: index 2 is
    /// returned, so the new item lands after the equal value and before 5. Returns -1 when no sort
    /// is set or nothing compares greater, which callers treat as append.
    /// </summary>
    private int IndexOfNewItem(T item)
    {
      if (sortProperty == null)
        return -1;

      object itemValue = null;

      object newItemValue = item == null ? null : sortProperty.GetValue(item);

      for (int i = 0; i < Items.Count; i++)
      {
        T currentItem = Items[i];        
        itemValue = currentItem == null ? null : sortProperty.GetValue(currentItem);

        if (CompareValues(itemValue, newItemValue) > 0)
          return i;
      }

      return -1;
    }

    private void FDBindingList_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // With no filter every item is already visible, so a property change needs no action.
      if (FilterFunction == null) return;
      T item = (T)sender;
      if (FilterFunction(item))
      {
        if (!base.Contains(item))
        {
          // Comes back at its sorted position, as in SetFilter.
          int Index = IndexOfNewItem(item);
          if (Index < 0)
            base.Add(item);
          else
            base.Insert(Index, item);
        }
      }
      else
      {
        if (base.Contains(item))
          base.Remove(item);
      }
    }

    #endregion
  } 

#endregion

#region class ArbBindingList

  /// <summary>
  /// Uses IdArb as the key, which must be a long property of Arb.
  /// </summary>
  internal class ArbsBindingList : FDBindingList<long, Arb>
  {    
    private ArbDictionary adSource;
    /// <summary>
    /// A separate lock from the base class's private one; it serializes Update calls only.
    /// </summary>
    object objLock = new object();    
    public ArbFilter Filter = new ArbFilter();

    internal ArbsBindingList(ArbDictionary Arbs)
      : base("IdArb")
    {
      adSource = Arbs;
      // The filter is installed before any arbs arrive, so the first Update already filters.
      SetFilter(new FilterFunctionDelegate(Filter.IsSatisfies));
      Filter.FilterChanged += new ArbFilter.FilterChangedHandler(DoFilter);

      List<Arb> lstArbs = adSource.GetBasicArbs();
      // Subscribing before the initial load means later changes from the source are delivered
      // through adSource_BasicArbsChanged.
      adSource.BasicArbsChanged += new ArbDictionary.BasicArbsChangedDelegate(adSource_BasicArbsChanged);
      Update(lstArbs, null);      
    }

    private void adSource_BasicArbsChanged(object sender, BasicArbsChangedEventArgs e)
    {
      Update(e.NewBasicArbs, e.BasicArbsToDelete);
    }

    private void Update(List<Arb> ArbsToAdd, List<Arb> ArbsToRemove)
    {
      lock (objLock)
      {
        // Removals run before additions, so an arb listed in both lists ends up present. Adding an
        // arb whose IdArb is already in the key dictionary throws.
        if (ArbsToRemove != null)
          ArbsToRemove.ForEach(arb => Remove(arb));

        if (ArbsToAdd != null)
          ArbsToAdd.ForEach(arb => Add(arb));
      }
    }

    internal void ResetFilter()
    {
      // Clears the ArbFilter's settings first, then the base rebuild shows every arb and drops the
      // installed filter function.
      Filter.Reset();
      base.ResetFilter();
    }

    private delegate void NoArgsDelegate();

    object objFilterLock = new object();

    private void DoFilter()
    {
      // Queues the refilter on the calling thread's dispatcher, so it runs only when that thread
      // processes dispatcher work. Several changes queued before it runs collapse into one pass,
      // because the first pass clears IsChanged and the later ones return early.
      System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new NoArgsDelegate(DoFilter_Dispatched), 
        System.Windows.Threading.DispatcherPriority.Normal, new object[] { });     
    }

    private void DoFilter_Dispatched()
    {
      lock (objFilterLock)
      {
        if (!Filter.IsChanged) return;
        Filter.IsChanged = false;
        SetFilter(new FilterFunctionDelegate(Filter.IsSatisfies));
      }
    }
    
  }

#endregion
}
