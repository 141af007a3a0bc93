/*
 * Holds the user's criteria for which arbs to show and tests each arb against them in IsSatisfies.
 * Numeric criteria use -1 to mean the criterion is off, text criteria use the empty string, and
 * the three flags default to false. Every property setter, Reset and Set raise PropertyChanged for
 * each field they alter and set IsChanged, whose setter raises FilterChanged when it turns from
 * false to true. The OnlyFavorites and OnlyDeleted setters keep those two flags from both being
 * true.
 */
using System;
using System.ComponentModel;

namespace DorreVia
{
    public class ArbFilter : INotifyPropertyChanged
    {
        /// <summary>
        /// Stored lowercased by the EventName setter, so IsSatisfies can match it against the
        /// lowercased arb name; empty means no name criterion.
        /// </summary>
        string strEventName = "";
        string strPath = "";
        /// <summary>
        /// Maximum number of days until an arb starts. IsSatisfies tests this with &gt; -1, so -1
        /// and any other negative value turn the criterion off.
        /// </summary>
        int intStartsOffset = -1;
        /// <summary>
        /// Largest allowed number of bets in an arb; like the other int criteria, it is applied
        /// only when it is 0 or more.
        /// </summary>
        int intMaxNoOfBets = -1;
        /// <summary>
        /// Compared with the arb's IdEventType_Display, not with any other event type field.
        /// </summary>
        int intIdEventType = -1;

        bool isOnlyMiddles = false;
        bool isOnlyFavorites = false;
        bool isOnlyDeleted = false;
        /// <summary>
        /// Lower and upper profit bounds are both compared against the arb's MinProfit. A bound is
        /// applied only when it is above -1, so -1 or lower switches it off.
        /// </summary>
        double dblMinProfit = -1;
        double dblMaxProfit = -1;
        /// <summary>
        /// Within this class it is only ever set to true. FilterChanged is raised on the step from
        /// false to true.
        /// </summary>
        bool isChanged = false;

        /// <summary>
        /// Raised by the IsChanged setter, not by the individual property setters.
        /// </summary>
        internal delegate void FilterChangedHandler();
        internal event FilterChangedHandler FilterChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string PropName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropName));
            }
        }
        void OnFilterChanged()
        {
            if (FilterChanged != null)
            {
                FilterChanged();
            }
        }
        /// <summary>
        /// Restores every criterion to its off value by writing the fields directly.
        /// PropertyChanged is raised only for fields that were not already off, so a filter that is
        /// already clear raises nothing at all.
        /// </summary>
        public void Reset()
        {
            bool blnChanged = false;

            if (strEventName != "")
            {
                strEventName = "";
                OnPropertyChanged("EventName");
                blnChanged = true;
            }
            if (strPath != "")
            {
                strPath = "";
                OnPropertyChanged("Path");
                blnChanged = true;
            }
            if (intStartsOffset != -1)
            {
                intStartsOffset = -1;
                OnPropertyChanged("StartsOffset");
                blnChanged = true;
            }
            if (intMaxNoOfBets != -1)
            {
                intMaxNoOfBets = -1;
                OnPropertyChanged("MaxNoOfBets");
                blnChanged = true;
            }
            if (intIdEventType != -1)
            {
                intIdEventType = -1;
                OnPropertyChanged("IdEventType");
                blnChanged = true;
            }
            if (isOnlyMiddles)
            {
                isOnlyMiddles = false;
                OnPropertyChanged("OnlyMiddles");
                blnChanged = true;
            }
            if (dblMinProfit != -1)
            {
                dblMinProfit = -1;
                OnPropertyChanged("MinProfit");
                blnChanged = true;
            }
            if (dblMaxProfit != -1)
            {
                dblMaxProfit = -1;
                OnPropertyChanged("MaxProfit");
                blnChanged = true;
            }
            if (isOnlyDeleted)
            {
                isOnlyDeleted = false;
                OnPropertyChanged("OnlyDeleted");
                blnChanged = true;
            }
            if (isOnlyFavorites)
            {
                isOnlyFavorites = false;
                OnPropertyChanged("OnlyFavorites");
                blnChanged = true;
            }
            // IsChanged is set once, after all PropertyChanged notifications, so FilterChanged
            // handlers see the fully reset state.
            if (blnChanged)
            {
                IsChanged = true;
            }
        }
        /// <summary>
        /// Copies every criterion from af field by field, bypassing the property setters. Values
        /// are taken exactly as af holds them, with no lowercasing and no favorites/deleted
        /// exclusion, and PropertyChanged is raised only for fields that differ. A null af throws
        /// NullReferenceException at the first comparison.
        /// </summary>
        public void Set(ArbFilter af)
        {
            bool blnChanged = false;

            if (strEventName != af.strEventName)
            {
                strEventName = af.strEventName;
                OnPropertyChanged("EventName");
                blnChanged = true;
            }
            if (strPath != af.strPath)
            {
                strPath = af.strPath;
                OnPropertyChanged("Path");
                blnChanged = true;
            }
            if (intStartsOffset != af.intStartsOffset)
            {
                intStartsOffset = af.intStartsOffset;
                OnPropertyChanged("StartsOffset");
                blnChanged = true;
            }
            if (intMaxNoOfBets != af.intMaxNoOfBets)
            {
                intMaxNoOfBets = af.intMaxNoOfBets;
                OnPropertyChanged("MaxNoOfBets");
                blnChanged = true;
            }
            if (intIdEventType != af.intIdEventType)
            {
                intIdEventType = af.intIdEventType;
                OnPropertyChanged("IdEventType");
                blnChanged = true;
            }
            if (isOnlyMiddles != af.isOnlyMiddles)
            {
                isOnlyMiddles = af.isOnlyMiddles;
                OnPropertyChanged("OnlyMiddles");
                blnChanged = true;
            }
            if (dblMinProfit != af.dblMinProfit)
            {
                dblMinProfit = af.dblMinProfit;
                OnPropertyChanged("MinProfit");
                blnChanged = true;
            }
            if (dblMaxProfit != af.dblMaxProfit)
            {
                dblMaxProfit = af.dblMaxProfit;
                OnPropertyChanged("MaxProfit");
                blnChanged = true;
            }
            if (isOnlyDeleted != af.isOnlyDeleted)
            {
                isOnlyDeleted = af.isOnlyDeleted;
                OnPropertyChanged("OnlyDeleted");
                blnChanged = true;
            }
            if (isOnlyFavorites != af.isOnlyFavorites)
            {
                isOnlyFavorites = af.isOnlyFavorites;
                OnPropertyChanged("OnlyFavorites");
                blnChanged = true;
            }
            // A single IsChanged assignment after all the copies, so copying several changed
            // fields raises FilterChanged at most once.
            if (blnChanged)
            {
                IsChanged = true;
            }
        }
        /// <summary>
        /// Casts to Arb, so a non-Arb argument throws InvalidCastException.
        /// </summary>
        public bool IsSatisfies(object objArb)
        {
            return IsSatisfies((Arb)objArb);
        }
        /// <summary>
        /// Returns false at the first failed criterion and true when every active criterion passes.
        /// Criteria whose field is at its off value (-1, empty or false) are skipped.
        /// </summary>
        public bool IsSatisfies(Arb a)
        {
            // Favorites and deleted form one chain. With OnlyFavorites, any favorite passes
            // whether deleted or not; otherwise, with OnlyDeleted, only deleted arbs pass; with
            // neither flag, deleted arbs are always hidden.
            if (isOnlyFavorites)
            {
                if (!a.IsFavorite)
                {
                    return false;
                }
            }
            else if (isOnlyDeleted)
            {
                if (!a.IsDeleted)
                {
                    return false;
                }
            }
            else if (a.IsDeleted)
            {
                return false;
            }
            // The arb's text is lowercased here and the filter text was lowercased by its setter,
            // so the substring match ignores case; for example, filter "liga" matches the event
            // "Liga MX".
            if (!string.IsNullOrEmpty(strEventName) && !(a.EventName.ToLower().Contains(strEventName)))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(strPath) && !(a.Path.ToLower().Contains(strPath)))
            {
                return false;
            }
            // Rejects arbs that start further ahead than the offset in days. With offset 2, an arb
            // starting in 3.5 days gives 3.5 > 2 and is dropped. One starting in 1.2 days passes,
            // and so does one that has already started, since its span is negative.
            if (intStartsOffset > -1)
            {
                if ((a.Starts - DateTime.Now).TotalDays > intStartsOffset)
                {
                    return false;
                }
            }
            if (intMaxNoOfBets > -1 && a.NoOfBets > intMaxNoOfBets)
            {
                return false;
            }
            if (intIdEventType > -1 && a.IdEventType_Display != intIdEventType)
            {
                return false;
            }
            if (isOnlyMiddles && !a.IsMiddle)
            {
                return false;
            }
            // Both bounds are tested against the arb's MinProfit. With bounds 1.5 and 5, MinProfit
            // 0.8 fails the first test, 6 fails the second and 3 passes.
            if (dblMinProfit > -1 && a.MinProfit < dblMinProfit)
            {
                return false;
            }
            if (dblMaxProfit > -1 && a.MinProfit > dblMaxProfit)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The setter raises FilterChanged directly, not through OnFilterChanged, and only when the
        /// value flips to true. While it stays true, further edits raise no FilterChanged.
        /// </summary>
        internal bool IsChanged
        {
            get
            {
                return isChanged;
            }
            set
            {
                if (isChanged != value)
                {
                    isChanged = value;
                    if (isChanged && FilterChanged != null)
                    {
                        FilterChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Stores the value lowercased, so reading it back returns lowercase text, and a null value
        /// throws NullReferenceException at ToLower. IsChanged is set before PropertyChanged is
        /// raised, so FilterChanged handlers run first; the other setters use the same order.
        /// </summary>
        public string EventName
        {
            get
            {
                return strEventName;
            }
            set
            {
                string strNew = value.ToLower();
                if (strNew != strEventName)
                {
                    strEventName = strNew;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("EventName"));
                    }
                }
            }
        }
        /// <summary>
        /// Same lowercasing and notification order as EventName; an empty string turns the path
        /// criterion off.
        /// </summary>
        public string Path
        {
            get
            {
                return strPath;
            }
            set
            {
                string strNew = value.ToLower();
                if (strPath != strNew)
                {
                    strPath = strNew;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Path"));
                    }
                }
            }
        }
        /// <summary>
        /// Counted in days ahead. Values below 0 disable the start-time criterion in IsSatisfies.
        /// </summary>
        public int StartsOffset
        {
            get
            {
                return intStartsOffset;
            }
            set
            {
                if (intStartsOffset != value)
                {
                    intStartsOffset = value;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("StartsOffset"));
                    }
                }
            }
        }
        public int MaxNoOfBets
        {
            get
            {
                return intMaxNoOfBets;
            }
            set
            {
                if (intMaxNoOfBets != value)
                {
                    intMaxNoOfBets = value;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MaxNoOfBets"));
                    }
                }
            }
        }
        public int IdEventType
        {
            get
            {
                return intIdEventType;
            }
            set
            {
                if (intIdEventType != value)
                {
                    intIdEventType = value;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IdEventType"));
                    }
                }
            }
        }
        public bool OnlyMiddles
        {
            get
            {
                return isOnlyMiddles;
            }
            set
            {
                if (isOnlyMiddles != value)
                {
                    isOnlyMiddles = value;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("OnlyMiddles"));
                    }
                }
            }
        }
        /// <summary>
        /// A plain double inequality decides whether the value changed, so setting the same value
        /// again raises nothing.
        /// </summary>
        public double MinProfit
        {
            get
            {
                return dblMinProfit;
            }
            set
            {
                if (dblMinProfit != value)
                {
                    dblMinProfit = value;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MinProfit"));
                    }
                }
            }
        }
        public double MaxProfit
        {
            get
            {
                return dblMaxProfit;
            }
            set
            {
                if (dblMaxProfit != value)
                {
                    dblMaxProfit = value;
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MaxProfit"));
                    }
                }
            }
        }
        /// <summary>
        /// Turning favorites on while deleted-only is on first clears deleted-only and raises its
        /// PropertyChanged, so after either setter at most one of the two flags is true. Turning
        /// favorites off leaves deleted-only alone.
        /// </summary>
        public bool OnlyFavorites
        {
            get
            {
                return isOnlyFavorites;
            }
            set
            {
                if (isOnlyFavorites != value)
                {
                    isOnlyFavorites = value;
                    if (isOnlyFavorites && isOnlyDeleted)
                    {
                        isOnlyDeleted = false;
                        if (PropertyChanged != null)
                        {
                            PropertyChanged(this, new PropertyChangedEventArgs("OnlyDeleted"));
                        }
                    }
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("OnlyFavorites"));
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors OnlyFavorites: enabling deleted-only clears favorites-only and notifies for it
        /// before notifying for OnlyDeleted.
        /// </summary>
        public bool OnlyDeleted
        {
            get
            {
                return isOnlyDeleted;
            }
            set
            {
                if (isOnlyDeleted != value)
                {
                    isOnlyDeleted = value;
                    if (isOnlyFavorites && isOnlyDeleted)
                    {
                        isOnlyFavorites = false;
                        if (PropertyChanged != null)
                        {
                            PropertyChanged(this, new PropertyChangedEventArgs("OnlyFavorites"));
                        }
                    }
                    IsChanged = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("OnlyDeleted"));
                    }
                }
            }
        }
    }
}
