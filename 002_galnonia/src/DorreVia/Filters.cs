/*
 * Keeps the user's named arb filters in step with the server. BookieFilters loads them through
 * ServerProxy.UserFilterGet. Each BookieFilter sends itself through UserFilterAdd when it is
 * constructed or its default flag changes, and through UserFilterDelete when it is removed. The
 * collection keeps a dictionary keyed by lowercased name alongside its item list and tracks one
 * default filter in DefaultFilter. Add, Remove and GetByName each call Initialize first, so a load
 * that stopped early is retried on the next call.
 */
using System;
using System.Collections.Generic;

namespace DorreVia
{
    internal class BookieFilters : System.Collections.ObjectModel.Collection<BookieFilter>
    {
        internal BookieFilters()
        {
            Initialize();
        }

        /// <summary>
        /// isInitialized is set only at the end, so the null, "error" and "logout" early returns
        /// leave it false and the server is asked again on the next call. A "logout" reply also
        /// calls User._UserLoggedOut.
        /// </summary>
        private void Initialize()
        {
            if (isInitialized)
            {
                return;
            }
            
            string[] strFilters = ServerProxy.UserFilterGet(User.SessionID);
            if (strFilters == null)
            {
                return;
            }
            // A one-element reply may be a status word rather than a filter record; it is compared
            // trimmed and case-insensitively.
            if (strFilters.Length == 1)
            {
                if (strFilters[0].ToLower().Trim() == "error")
                {
                    return;
                }
                else if (strFilters[0].ToLower().Trim() == "logout")
                {
                    User._UserLoggedOut("");
                    return;
                }
            }
            
            // Profit values are parsed with "." as the decimal separator whatever the current
            // culture, so "2.5" becomes 2.5.
            System.Globalization.NumberFormatInfo dblFormatInfo = new System.Globalization.NumberFormatInfo();
            dblFormatInfo.NumberDecimalSeparator = ".";
            
            string[] strFilterData;
            string[] strSpecificBooksIds;
            System.Collections.ArrayList alForbiddenBooksIds;
            System.Collections.ArrayList alMustHaveBooksIds;
            BookieFilter bf;
            foreach (string strFilter in strFilters)
            {
                // Each record is split on '!' into fields: 0 is the name, 1 the default flag, 2
                // the forbidden ids, 3 the must-have ids, 4 the start offset, 5 the max bets, 6
                // the min profit and 7 the max profit. A record with fewer than eight fields
                // throws IndexOutOfRangeException.
                strFilterData = strFilter.Split(new char[] { '!' });
                strSpecificBooksIds = null;
                alForbiddenBooksIds = null;
                alMustHaveBooksIds = null;

                if (strFilterData[2].Trim() != "")
                {
                    // Id lists are comma-separated with empty entries dropped, so "3,,7," gives
                    // ids 3 and 7. A list with no ids leaves the ArrayList null rather than empty.
                    strSpecificBooksIds = strFilterData[2].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (strSpecificBooksIds.Length > 0)
                    {
                        alForbiddenBooksIds = new System.Collections.ArrayList();
                        foreach (string strId in strSpecificBooksIds)
                        {
                            alForbiddenBooksIds.Add(Convert.ToInt32(strId));
                        }
                    }
                }
                if (strFilterData[3].Trim() != "")
                {
                    strSpecificBooksIds = strFilterData[3].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (strSpecificBooksIds.Length > 0)
                    {
                        alMustHaveBooksIds = new System.Collections.ArrayList();
                        foreach (string strId in strSpecificBooksIds)
                        {
                            alMustHaveBooksIds.Add(Convert.ToInt32(strId));
                        }
                    }
                }

                // The constructor calls Save, so each parsed filter is also sent back to the
                // server through UserFilterAdd.
                bf = new BookieFilter(strFilterData[0].Trim(), alForbiddenBooksIds, alMustHaveBooksIds, Convert.ToDouble(strFilterData[6], dblFormatInfo), Convert.ToDouble(strFilterData[7], dblFormatInfo), Convert.ToBoolean(strFilterData[1]), Convert.ToInt32(strFilterData[4]), Convert.ToInt32(strFilterData[5]));
                // Only the first record flagged default stays default. Later ones are demoted with
                // ChangeIsDefault(false), which saves the change to the server.
                if (bf.IsDefault)
                {
                    if (DefaultFilter == null)
                    {
                        DefaultFilter = bf;
                    }
                    else
                    {
                        bf.ChangeIsDefault(false);
                    }
                }
                // Two records whose names differ only in case make this Add throw
                // ArgumentException, which ends the load before isInitialized is set.
                dctByName.Add(bf.Name.ToLower(), bf);
                base.Add(bf);
            }
            // When no record is flagged default, the first item becomes default and is saved as
            // such.
            if (DefaultFilter == null && Count > 0)
            {
                DefaultFilter = base[0];
                DefaultFilter.ChangeIsDefault(true);
            }

            isInitialized = true;
        }

        #region Overriden Methods

        /// <summary>
        /// Hides the base Remove. The item is deleted on the server before it leaves the dictionary
        /// and the list, and removing the default hands that role to another item through
        /// SetDefaultFilter. Items not in the collection are ignored.
        /// </summary>
        internal new void Remove(BookieFilter item)
        {
            Initialize();
            if (Contains(item))
            {
                item.Delete();
                dctByName.Remove(item.Name.ToLower());
                base.Remove(item);

                if (DefaultFilter == item)
                {
                    DefaultFilter = null;
                    SetDefaultFilter();
                }
            }
        }

        #endregion Overriden Methods

        #region Custom Methods

        /// <summary>
        /// Keeps DefaultFilter if it is still in the collection. Otherwise it takes the first item
        /// flagged default, or else marks and saves the first item. An empty collection leaves
        /// DefaultFilter null.
        /// </summary>
        private void SetDefaultFilter()
        {
            if (DefaultFilter != null && Contains(DefaultFilter))
            {
                return;
            }

            DefaultFilter = null;

            if (Count < 1)
            {
                return;
            }

            foreach (BookieFilter bf in Items)
            {
                if (bf.IsDefault)
                {
                    DefaultFilter = bf;
                    break;
                }
            }

            if (DefaultFilter == null)
            {
                DefaultFilter = base[0];
                DefaultFilter.ChangeIsDefault(true);
            }
        }

        /// <summary>
        /// Lookup is trimmed and case-insensitive. Unknown names give null, and a null Name throws
        /// NullReferenceException.
        /// </summary>
        internal BookieFilter GetByName(string Name)
        {
            Initialize();

            Name = Name.ToLower().Trim();
            if (dctByName.ContainsKey(Name) == false)
            {
                return null;
            }
            return dctByName[Name];
        }
        #endregion Custom Methods

        #region Public Methods
        /// <summary>
        /// The filter is created, and so saved, before the collection is touched, so a blank name
        /// throws ArgumentException with nothing changed. The first filter added to an empty
        /// collection is always default.
        /// </summary>
        internal BookieFilter Add(string Name, System.Collections.ArrayList ForbiddenBookies, System.Collections.ArrayList MustHaveBookies, double MinProfit, double MaxProfit, bool IsDefault, int StartOffset, int MaxNoOfBets)
        {
            Initialize();

            Name = Name.Trim();

            if (Count < 1)
            {
                IsDefault = true;
            }
            BookieFilter bf = new BookieFilter(Name, ForbiddenBookies, MustHaveBookies, MinProfit, MaxProfit, IsDefault, StartOffset, MaxNoOfBets);
            // A new default demotes the previous default on the server, unless the previous one
            // has the same name, since that one is about to be replaced.
            if (bf.IsDefault)
            {
                if (DefaultFilter != null && DefaultFilter.Name.ToLower() != bf.Name.ToLower())
                {
                    DefaultFilter.ChangeIsDefault(false);
                }
                DefaultFilter = bf;
            }
            // An existing filter with the same name, in any case, is dropped from the list and the
            // dictionary without Delete, and the new one is appended at the end.
            if (dctByName.ContainsKey(Name.ToLower()))
            {
                base.Remove(dctByName[Name.ToLower()]);
                dctByName.Remove(Name.ToLower());
            }
            base.Add(bf);
            dctByName.Add(bf.Name.ToLower(), bf);
            // When the filter replaced was the default and the new one is not, a default is picked
            // as Remove picks one.
            SetDefaultFilter();

            return bf;
        }

        /// <summary>
        /// Lookup is trimmed and case-insensitive; unknown names are ignored.
        /// </summary>
        internal void Remove(string FilterName)
        {
            Initialize();

            FilterName = FilterName.ToLower().Trim();
            if (dctByName.ContainsKey(FilterName) == false)
            {
                return;
            }
            Remove(dctByName[FilterName]);
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The methods here leave it null only while the collection is empty or the load has
        /// stopped early.
        /// </summary>
        internal BookieFilter DefaultFilter;
        #endregion Public Properties

        #region Private Data
        /// <summary>
        /// Index of the item list keyed by lowercased, trimmed name; every add and remove in this
        /// class updates both.
        /// </summary>
        private Dictionary<string, BookieFilter> dctByName = new Dictionary<string, BookieFilter>();
        private bool isInitialized = false;
        #endregion Private Data
    }

    //--------------------------------------------------------------------------------
    internal class BookieFilter
    {
        private BookieFilter()
        {
        }

        /// <summary>
        /// Throws ArgumentException on a blank name before anything is stored. Otherwise it saves
        /// at once, so creating a BookieFilter always writes it to the server.
        /// </summary>
        internal BookieFilter(string Name, System.Collections.ArrayList ForbiddenBookies, System.Collections.ArrayList MustHaveBookies, double MinProfit, double MaxProfit, bool IsDefault, int StartOffset, int MaxNoOfBets)
        {
            Name = Name.Trim();
            if (Name == "")
            {
                throw (new System.ArgumentException("Filter name can not be empty string."));
            }
            strName = Name;
            this.ForbiddenBookies = ForbiddenBookies;
            this.MustHaveBookies = MustHaveBookies;
            dblMinProfit = MinProfit;
            dblMaxProfit = MaxProfit;
            isDefault = IsDefault;
            intStartOffset = StartOffset;
            intMaxNoOfBets = MaxNoOfBets;
            Save();
        }

        private void Save()
        {
            ServerProxy.UserFilterAdd(User.SessionID,
                strName, //string FilterName
                isDefault, // bool IsDefault
                CollectionToString(ForbiddenBookies), // string ForbiddenBookies
                CollectionToString(MustHaveBookies), // string MustHaveBookies
                intStartOffset, // int StartOffset
                intMaxNoOfBets, // int MaxNoOfBets
                dblMinProfit, // double MinProfit
                dblMaxProfit);
        }

        /// <summary>
        /// Joins boxed int ids with commas by appending each id and a comma, then cutting the last
        /// comma; for example, 3, 7 and 12 give "3,7,12". Null or empty gives "", and a non-int
        /// element throws InvalidCastException in the foreach.
        /// </summary>
        private string CollectionToString(System.Collections.ArrayList al)
        {
            if (al == null || al.Count < 1)
            {
                return "";
            }
            string strResult = "";
            foreach (int intId in al)
            {
                strResult += intId.ToString() + ",";
            }
            strResult = strResult.Substring(0, strResult.Length - 1);
            return strResult;
        }

        /// <summary>
        /// Deletes on the server only; the caller removes the filter from any collection.
        /// </summary>
        internal void Delete()
        {
            ServerProxy.UserFilterDelete(User.SessionID, strName);
        }
        /// <summary>
        /// Saves only when the flag actually changes, so repeated calls make no extra server calls.
        /// </summary>
        internal void ChangeIsDefault(bool IsDefault)
        {
            if (isDefault == IsDefault)
            {
                return;
            }
            isDefault = IsDefault;
            Save();
        }
        internal string Name
        {
            get
            {
                return strName;
            }
        }
        internal double MinProfit
        {
            get
            {
                return dblMinProfit;
            }
        }
        internal double MaxProfit
        {
            get
            {
                return dblMaxProfit;
            }
        }

        /// <summary>
        /// Null when no ids were given; CollectionToString turns null into an empty string for the
        /// server.
        /// </summary>
        internal System.Collections.ArrayList ForbiddenBookies;
        internal System.Collections.ArrayList MustHaveBookies;

        internal bool IsDefault
        {
            get
            {
                return isDefault;
            }
        }
        internal int StartOffset
        {
            get
            {
                return intStartOffset;
            }
        }
        internal int MaxNoOfBets
        {
            get
            {
                return intMaxNoOfBets;
            }
        }

        #region Private Data
        private string strName = "";
        private double dblMinProfit = double.NaN;
        private double dblMaxProfit = double.NaN;
        private int intStartOffset = -1;
        private int intMaxNoOfBets = -1;
        private bool isDefault = false;
        #endregion Private Data
    }
}
