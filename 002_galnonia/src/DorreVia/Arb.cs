/*
 * Holds one arb parsed from a semicolon-separated signature. Each bet entry after the first
 * becomes an ArbBet keyed by bet id, carrying its odd and site ids, and its Bet objects can be
 * fetched from ArbSync.Bets at once. Arbs form a two-level tree: a root has its own id as parent
 * id, points ParentArb at itself and keeps Children sorted by falling MinProfit. A child whose
 * root is not linked yet waits in the owning ArbDictionary's orphan lists. Setting Owner after
 * construction runs the bookie filter and links the arb; FindBasic then picks per root the first
 * arb passing that filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace DorreVia
{
    [DataObject()]
    public class Arb : INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// The dictionary this arb is linked into; it is set through Owner and cleared by Remove,
        /// and the tree methods edit its root list and orphan lists directly.
        /// </summary>
        private ArbDictionary owner;

        private long lngIdArb;
        /// <summary>
        /// Equal to lngIdArb for a root; a zero passed to the constructor is turned into the arb's
        /// own id.
        /// </summary>
        private long lngIdParentArb;

        private bool isFavorite = false;
        private bool isDeleted = false;
        /// <summary>
        /// Set by LoadBetsFull or by a ReloadBets that fetched bets; while true, ReloadBets does
        /// nothing.
        /// </summary>
        private bool isAllBetsLoaded = false;

        private string strSignature = "";
        private string strBetSignature = "";
        private string strEventBetSignature = "";

        /// <summary>
        /// Both defaults are overwritten by the constructor, which turns MaxProfit into NaN when
        /// the range is narrower than 0.01.
        /// </summary>
        private double dblMinProfit = -100;
        private double dblMaxProfit = -100;

        /// <summary>
        /// Result of the last CheckBookieFilter; FindBasic only picks arbs where it is true.
        /// </summary>
        private bool isBookieFilter = true;
        /// <summary>
        /// The arb's own flag only; IsAvailable also folds in the parent's flag.
        /// </summary>
        private bool isAvailable = true;

        private bool isMiddle = true;

        #endregion

        #region Constractor

        /// <summary>
        /// The signature is parsed here. With LoadBetData the Bet objects are fetched from
        /// ArbSync.Bets during construction; otherwise only ids, odds and sites are stored. The arb
        /// joins no tree until Owner is set.
        /// </summary>
        internal Arb(long IdArb, long IdParentArb, Event e, string Signature, string BetSignature, double MinProfit, double MaxProfit, bool LoadBetData)
        {
            this.lngIdArb = IdArb;
            this.lngIdParentArb = IdParentArb;
            // A parent id of 0 means no parent, so the arb becomes its own root.
            if (this.lngIdParentArb == 0)
            {
                this.lngIdParentArb = this.lngIdArb;
            }

            // Roots point at themselves and own a Children list; a child's ParentArb stays null
            // until AddOwner finds the parent.
            if (this.lngIdParentArb == this.lngIdArb)
            {
                this.ParentArb = this;
                this.Children = new Collection<Arb>();
            }

            this.Event = e;
            if (this.Event != null)
            {
                // The event holds a reference to this arb through the handler until Remove
                // unsubscribes it.
                this.Event.PropertyChanged += new PropertyChangedEventHandler(Event_PropertyChanged);
            }

            this.strSignature = Signature;
            this.strBetSignature = BetSignature;
            // A null event leaves its id out of the signature.
            this.strEventBetSignature = this.Event?.IdEvent + ";" + this.strBetSignature;

            this.dblMinProfit = MinProfit;
            this.dblMaxProfit = MaxProfit;
            // Example: MinProfit 1.5 and MaxProfit 1.505 differ by 0.005, so MaxProfit becomes NaN
            // and the arb is not a middle; 1.5 and 3.0 keep both values.
            if (this.dblMaxProfit - this.dblMinProfit < 0.01)
            {
                this.dblMaxProfit = double.NaN;
                this.isMiddle = false;
            }

            if (LoadBetData)
            {
                this.LoadBetsFull();
            }
            else
            {
                this.LoadBetsShort();
            }
        }

        /// <summary>
        /// Renames the event's property names to this arb's names, so a bound view refreshes
        /// EventName, Path or Starts; every other name is ignored.
        /// </summary>
        private void Event_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged == null) return;

            switch (e.PropertyName)
            {
                case "Name":
                    PropertyChanged(this, new PropertyChangedEventArgs("EventName"));
                    break;
                case "Path":
                    PropertyChanged(this, new PropertyChangedEventArgs("Path"));
                    break;
                case "Starts":
                    PropertyChanged(this, new PropertyChangedEventArgs("Starts"));
                    break;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Assignments through this and every other empty setter below are ignored.
        /// </summary>
        public long IdArb
        {
            get
            {
                return this.lngIdArb;
            }
            set { }
        }

        public long IdParentArb
        {
            get
            {
                return this.lngIdParentArb;
            }
            set { }
        }

        /// <summary>
        /// This and the other event properties below read through Event, so they need an arb built
        /// with a non-null event.
        /// </summary>
        public long IdEvent
        {
            get
            {
                return this.Event.IdEvent;
            }
            set { }
        }

        public string EventName
        {
            get
            {
                return this.Event.Name;
            }
            set { }
        }

        public int IdEventType
        {
            get
            {
                return this.Event.IdEventType;
            }
            set { }
        }
        public int IdEventType_Display
        {
            get
            {
                return this.Event.IdEventType_Display;
            }
            set { }
        }

        public Bitmap EventTypeIcon
        {
            get
            {
                return this.Event.EventType.Icon;
            }
            set { }
        }
        public DateTime Starts
        {
            get
            {
                return this.Event.Starts;
            }
            set { }
        }
        public string Path
        {
            get
            {
                return this.Event.Path;
            }
            set { }
        }

        public string Signature
        {
            get
            {
                return this.strSignature;
            }
            set { }
        }

        public string BetSignature
        {
            get 
            {
                return this.strBetSignature;
            }
            set { }
        }

        public string EventBetSignature
        {
            get
            {
                return this.strEventBetSignature;
            }
            set { }
        }

        public double MinProfit
        {
            get
            {
                return dblMinProfit;
            }
            set { }
        }

        public double MaxProfit
        {
            get
            {
                return dblMaxProfit;
            }
            set { }
        }

        public bool IsMiddle
        {
            get
            {
                return this.isMiddle;
            }
            set { }
        }

        /// <summary>
        /// Counts the parsed bet entries, whether or not their Bet objects are loaded.
        /// </summary>
        public int NoOfBets
        {
            get
            {
                return this.ArbBets.Count;
            }
            set { }
        }

        public bool IsBookieFilter
        {
            get
            {
                return this.isBookieFilter;
            }
            set { }
        }

        /// <summary>
        /// Raises IsFavorite only on an actual change; assigning the current value is silent.
        /// </summary>
        public bool IsFavorite
        {
            get
            {
                return this.isFavorite;
            }
            set
            {
                if (this.isFavorite != value)
                {
                    this.isFavorite = value;
                    if(PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsFavorite"));
                    }
                }
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }
            set
            {
                if (this.isDeleted != value)
                {
                    this.isDeleted = value;
                    if(PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsDeleted"));
                    }
                }
            }
        }

        /// <summary>
        /// A child is available only when both it and its parent are; a root's ParentArb is itself,
        /// so its own flag decides. Example: child true and parent false gives false.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return this.isAvailable && (this.ParentArb == null || this.ParentArb.isAvailable);
            }
            set
            {
                // Compares the combined value before and after, so changing a child's own flag
                // under an unavailable parent raises no event.
                bool old = this.IsAvailable;
                this.isAvailable = value;
                if ((PropertyChanged != null) && (old != this.IsAvailable))
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsAvailable"));
                }
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Assigning links the arb into the dictionary at once through AddOwner.
        /// </summary>
        internal ArbDictionary Owner
        {
            set
            {
                this.owner = value;
                this.AddOwner();
            }
        }

        /// <summary>
        /// Decided by ids alone, so it can be true before ParentArb is set.
        /// </summary>
        internal bool IsRootArb
        {
            get
            {
                return this.lngIdParentArb == this.lngIdArb;
            }
        }

        #endregion

        #region Public Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A child hands the call to its root. The root fills in missing Bet objects for its own
        /// ArbBets: first from bets already held by ArbSync.Bets, then with one batch fetch for the
        /// rest.
        /// </summary>
        public void ReloadBets()
        {
            if (!this.IsRootArb)
            {
                if (ReferenceEquals(this.ParentArb, null))
                {
                    return;
                }
                this.ParentArb.ReloadBets();
                return;
            }
            if (this.isAllBetsLoaded)
            {
                return;
            }

            Collection<int> idBetsToLoad = new Collection<int>();
            foreach (ArbBet arbBet in this.ArbBets.Values)
            {
                if (arbBet.Bet != null)
                    continue;

                if (ArbSync.Bets.Contains(arbBet.IdBet))
                {
                    arbBet.SetBet(ArbSync.Bets.FindById(arbBet.IdBet));
                    continue;
                }
                idBetsToLoad.Add(arbBet.IdBet);
            }
            // When every missing bet was already held, no fetch happens and the flag stays false,
            // so a later call scans again.
            if (idBetsToLoad.Count < 1)
            {
                return;
            }
            Dictionary<int, Bet> dctBets = ArbSync.Bets.GetBetsByIdS(idBetsToLoad);
            // A null result leaves the flag false, so a later call fetches again.
            if (dctBets == null)
            {
                return;
            }
            foreach (int key in dctBets.Keys)
            {
                // Each returned key must be a bet id of this arb, or the dictionary indexer
                // throws.
                this.ArbBets[key].SetBet(dctBets[key]);
            }
            this.isAllBetsLoaded = true;
        }

        #endregion

        #region Internal Members

        /// <summary>
        /// Keyed by bet id and filled once during construction from the signature.
        /// </summary>
        internal Dictionary<int, ArbBet> ArbBets = new Dictionary<int, ArbBet>();

        /// <summary>
        /// Itself for a root, the root for a linked child, null for a child still waiting as an
        /// orphan.
        /// </summary>
        internal Arb ParentArb;
        internal Event Event;

        /// <summary>
        /// Created only for roots and kept in falling MinProfit order by AddChild; FindBasic treats
        /// a null list as a non-root.
        /// </summary>
        internal Collection<Arb> Children;

        /// <summary>
        /// The arb FindBasic chose for this root: itself, one of its children, or null.
        /// </summary>
        internal Arb BasicArb;

        /// <summary>
        /// Forwards to the ArbBet for IdBet; an id not parsed from the signature throws from the
        /// dictionary indexer.
        /// </summary>
        internal void UpdateSiteData(int IdBet, int IdSite, long IdSiteEventOdds, string Bet_Site_Raw, string Bet_Group_Site_Raw, string Link, string Event_Site_Id, string Event_Site_Name, string EventType_Site_Id, string EventType_Site_Name, string EventGroup_Site_Id, string EventGroup_Site_Name, string Bet_Site_Id)
        {
            this.ArbBets[IdBet].UpdateSiteData(IdSite, IdSiteEventOdds, Bet_Site_Raw, Bet_Group_Site_Raw, Link, Event_Site_Id, Event_Site_Name, EventType_Site_Id,
                                               EventType_Site_Name, EventGroup_Site_Id, EventGroup_Site_Name, Bet_Site_Id);
        }

        /// <summary>
        /// Unlinks the arb from its owner. It is dropped from any orphan list under its parent id,
        /// and a removed root moves its children into the orphan list under its own id, so a root
        /// added later with that id adopts them.
        /// </summary>
        internal void Remove()
        {
            if (this.owner.dctOrphans.ContainsKey(this.lngIdParentArb))
            {
                this.owner.dctOrphans[this.lngIdParentArb].Remove(this);
            }

            if (this.IsRootArb)
            {
                this.owner.colRootArbs.Remove(this);

                if (!this.owner.dctOrphans.ContainsKey(this.lngIdArb))
                {
                    this.owner.dctOrphans.Add(this.lngIdArb, new Collection<Arb>());
                }

                foreach (Arb arb in this.Children)
                {
                    this.owner.dctOrphans[this.lngIdArb].Add(arb);
                }
            }

            this.owner = null;

            if (this.Event != null)
            {
                // A new delegate instance still unsubscribes, because delegates compare equal by
                // target and method.
                this.Event.PropertyChanged -= new PropertyChangedEventHandler(Event_PropertyChanged);
            }

            if (this.ParentArb != null)
            {
                this.ParentArb.Children.Remove(this);
            }
        }

        /// <summary>
        /// A root that moves under another arb leaves the roots, and its basic arb goes into the
        /// list passed in, as FindBasic reports one.
        /// </summary>
        internal void ChangeParent(long lngNewParent, List<Arb> BasicArbsToDelete)
        {
            if (this.lngIdParentArb == lngNewParent)
            {
                return;
            }

            // For a root ParentArb is itself, so this only touches its own Children list.
            if (this.ParentArb != null)
                this.ParentArb.Children.Remove(this);
            
            this.lngIdParentArb = lngNewParent;

            // Only an arb that was not already its own parent gets a fresh Children list and
            // enters the root list.
            if (this.lngIdParentArb == this.lngIdArb)
            {
                if (this.ParentArb != this)
                {
                    this.ParentArb = this;
                    this.Children = new Collection<Arb>();
                    this.owner.colRootArbs.Add(this);
                }
                return;
            }
            else
            {
                // Its children wait as orphans under its id, as Remove leaves them.
                if (this.ParentArb == this)
                {
                    this.owner.colRootArbs.Remove(this);
                    if (this.BasicArb != null)
                    {
                        BasicArbsToDelete.Add(this.BasicArb);
                    }
                    this.BasicArb = null;
                    foreach (Arb arb in this.Children)
                    {
                        this.owner.AddOrphan(arb);
                    }
                    this.Children.Clear();
                }

                // The new parent may not be linked yet; then this arb waits as an orphan under the
                // new parent id until that root arrives.
                ParentArb = this.owner.Find(lngIdParentArb);
                if (ParentArb == null)
                {
                    owner.AddOrphan(this);
                    return;
                }

                ParentArb.AddChild(this);
            }
        }

        /// <summary>
        /// Picks this root's basic arb: the root itself when it passes the bookie filter, else the
        /// first child in Children order (highest MinProfit first) that passes, else none. Each
        /// change puts the old choice in BasicArbsToDelete and the new one in NewBasicArbs, so a
        /// repeat call with no change adds nothing. Example: the root fails and children with
        /// MinProfit 3 and 2 follow, where only the 2 passes, so that child is chosen.
        /// </summary>
        internal Arb FindBasic(ref List<Arb> NewBasicArbs, ref List<Arb> BasicArbsToDelete)
        {
            // Only roots have Children, so non-roots never have a basic arb.
            if (this.Children == null)
                return null;

            if (this.isBookieFilter)
            {
                if (this.BasicArb != this)
                {
                    if (this.BasicArb != null)
                    {
                        BasicArbsToDelete.Add(this.BasicArb);
                    }
                    this.BasicArb = this;
                    NewBasicArbs.Add(this.BasicArb);
                }

                return this.BasicArb;
            }

            bool isFound = false;

            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i].isBookieFilter)
                {
                    if (this.BasicArb != this.Children[i])
                    {
                        if (this.BasicArb != null)
                        {
                            BasicArbsToDelete.Add(this.BasicArb);
                        }
                        this.BasicArb = this.Children[i];
                        NewBasicArbs.Add(this.BasicArb);
                    }
                    isFound = true;
                    break;                        
                }
            }
            if (!isFound)
            {
                if (this.BasicArb != null)
                {
                    BasicArbsToDelete.Add(this.BasicArb);
                }
                this.BasicArb = null;
            }
            return this.BasicArb;
        }

        /// <summary>
        /// With no owner, or neither list set on it, every arb passes.
        /// </summary>
        internal bool CheckBookieFilter()
        {
            if (this.owner == null || (this.owner.alForbiddenBookies == null && this.owner.alMustHaveBookies == null))
            {
                this.isBookieFilter = true;
                return true;
            }
            return CheckBookieFilter(this.owner.alForbiddenBookies, this.owner.alMustHaveBookies);
        }

        /// <summary>
        /// Passes when every bet has a site not in ForbiddenBookies and each id in MustHaveBookies
        /// appears at some site across all bets. A clone of the must-have list is struck off as
        /// sites are seen; null means all are covered. Example: must-have {3} with bets on sites
        /// {1} and {3,4}: the first bet passes through site 1, the second strikes 3, so the arb
        /// passes.
        /// </summary>
        internal bool CheckBookieFilter(System.Collections.ArrayList ForbiddenBookies, System.Collections.ArrayList MustHaveBookies)
        {
            System.Collections.ArrayList alBookiesToBet = null;
            if (MustHaveBookies != null)
            {
                alBookiesToBet = (System.Collections.ArrayList)MustHaveBookies.Clone();
            }

            foreach (ArbBet arbBet in this.ArbBets.Values)
            {
                bool isSiteFound = false;

                foreach (ArbBetSite arbSite in arbBet.Sites.Values)
                {
                    // While must-have ids remain, every site of the bet is scanned; once all are
                    // seen, the scan stops at the first allowed site.
                    if (alBookiesToBet != null)
                    {
                        alBookiesToBet.Remove(arbSite.IdSite);
                        if (alBookiesToBet.Count < 1)
                        {
                            alBookiesToBet = null;
                        }
                    }
                    else if (isSiteFound)
                    {
                        break;
                    }

                    if (ForbiddenBookies == null || !ForbiddenBookies.Contains(arbSite.IdSite))
                    {
                        isSiteFound = true;
                        if (alBookiesToBet == null)
                        {
                            break;
                        }
                    }
                }
                // A bet with no sites, or only forbidden ones, fails the arb at once.
                if (!isSiteFound)
                {
                    this.isBookieFilter = false;
                    return false;
                }
            }

            // With no bets the loop is skipped, so only the must-have list decides.
            this.isBookieFilter = alBookiesToBet == null || alBookiesToBet.Count < 1;
            return this.isBookieFilter;
        }

        internal Dictionary<int, Collection<ArbBetSite>> GetBookies()
        {
            return null;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Runs the bookie filter against the new owner's lists, then links: a root enters the root
        /// list and adopts orphans waiting under its id, and a child joins its parent or waits as
        /// an orphan.
        /// </summary>
        private void AddOwner()
        {
            this.CheckBookieFilter();

            if (this.IsRootArb)
            {
                this.ParentArb = this;
                this.owner.colRootArbs.Add(this);

                if (this.owner.dctOrphans.ContainsKey(this.lngIdArb))
                {
                    foreach (Arb arb in this.owner.dctOrphans[this.lngIdArb])
                    {
                        this.AddChild(arb);
                    }
                    // The orphan list is dropped after adoption so the same children are not
                    // adopted twice.
                    this.owner.dctOrphans.Remove(this.lngIdArb);
                }
            }
            else
            {
                this.ParentArb = this.owner.Find(this.lngIdParentArb);
                if (this.ParentArb == null)
                {
                    this.owner.AddOrphan(this);
                }
                else
                {
                    this.ParentArb.AddChild(this);
                }
            }
        }

        /// <summary>
        /// Inserts before the first child with a lower MinProfit, keeping falling order; ties go
        /// after equal entries. Example: children 5, 2 and a new 3 give 5, 3, 2. A parent that was
        /// not a root is first made one, with its parent id reset to its own id.
        /// </summary>
        private void AddChild(Arb a)
        {
            if (this.ParentArb != this)
            {
                this.ParentArb = this;
                this.lngIdParentArb = this.lngIdArb;
                this.Children = new Collection<Arb>();
                this.owner.colRootArbs.Add(this);
            }

            a.ParentArb = this;
            bool isAdded = false;
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i].MinProfit < a.MinProfit)
                {
                    this.Children.Insert(i, a);
                    isAdded = true;
                    break;
                }
            }
            if (!isAdded)
            {
                this.Children.Add(a);
            }
        }

        /// <summary>
        /// The signature is split on ';' and its first entry skipped; each later entry reads
        /// betId,odd,site,site... Example: the entry 17,2.05,3,8 gives bet 17 with odd 2.05 on
        /// sites 3 and 8.
        /// </summary>
        private void LoadBetsShort()
        {
            string[] arrBets = this.strSignature.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            // A fixed '.' separator makes the odd parse the same under every culture.
            NumberFormatInfo ni = new NumberFormatInfo();
            ni.NumberDecimalSeparator = ".";

            for (int i = 1; i < arrBets.Length; i++)
            {
                string[] arrBetData = arrBets[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                ArbBet ab = new ArbBet(this, Convert.ToInt32(arrBetData[0]), Convert.ToDouble(arrBetData[1], ni));

                for (int j = 2; j < arrBetData.Length; j++)
                {
                    ab.AddSite(Convert.ToInt32(arrBetData[j]));
                }

                // A bet id repeated in the signature throws from Dictionary.Add.
                this.ArbBets.Add(ab.IdBet, ab);
            }
        }

        /// <summary>
        /// Parses the same format into parallel arrays, then fetches all Bet objects in one call. A
        /// null result builds ArbBets from ids only and leaves isAllBetsLoaded false.
        /// </summary>
        private void LoadBetsFull()
        {
            string[] arrBets = this.strSignature.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            // The first entry is not a bet, so each later entry gets one slot.
            int[] betIds = new int[arrBets.Length - 1];
            double[] arrOdd = new double[betIds.Length];
            Dictionary<int, Collection<int>> dctSites = new Dictionary<int, Collection<int>>();

            NumberFormatInfo ni = new NumberFormatInfo();
            ni.NumberDecimalSeparator = ".";

            for (int i = 1; i < arrBets.Length; i++)
            {
                string[] arrBetData = arrBets[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                betIds[i - 1] = Convert.ToInt32(arrBetData[0]);
                arrOdd[i - 1] = Convert.ToDouble(arrBetData[1], ni);
                Collection<int> colSites = new Collection<int>();

                for (int j = 2; j < arrBetData.Length; j++)
                {
                    colSites.Add(Convert.ToInt32(arrBetData[j]));
                }
                // Keyed by bet id, so a repeated id throws here.
                dctSites.Add(betIds[i - 1], colSites);
            }

            Dictionary<int, Bet> bets = ArbSync.Bets.GetBetsByIdS(betIds);

            if (bets == null)
            {
                for (int i = 0; i < betIds.Length; i++)
                {
                    ArbBet ab = new ArbBet(this, betIds[i], arrOdd[i]);
                    foreach (int site in dctSites[betIds[i]])
                    {
                        ab.AddSite(site);
                    }

                    this.ArbBets.Add(ab.IdBet, ab);
                }
                return;
            }
            for (int i = 0; i < betIds.Length; i++)
            {
                // The indexer throws if the fetch left out any requested id.
                ArbBet ab = new ArbBet(this, bets[betIds[i]], arrOdd[i]);
                foreach (int site in dctSites[betIds[i]])
                {
                    ab.AddSite(site);
                }

                this.ArbBets.Add(ab.IdBet, ab);
            }
            this.isAllBetsLoaded = true;
        }

        #endregion
    }
}
