/*
 * Holds the client's live arbs keyed by arb id and keeps the derived set of basic arbs in step
 * with it. Update runs under one lock and does three things in order: it removes arbs, moves
 * others to new parents and adds new ones. Each new arb gets the hidden/favorite marks loaded from
 * the server at construction and an availability flag from the user's profit limits. Update then
 * walks the root arbs and raises BasicArbsChanged once, with both the added and the dropped basic
 * arbs. SetBookieFilter, Clear and the marking methods share that lock, and GetArbDetails parses a
 * sectioned server reply into detail arbs and an ArbExplanation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DorreVia {
	/// <summary>
	/// One outgo matrix row: version, outgo id, bet, and the KK and KU numbers. It is read-only
	/// apart from the Bet field, which any code in the assembly can reassign.
	/// </summary>
	internal class OutgoMatrixRow {
		int intVersion;
		int intIdOutgo;
		internal Bet Bet;
		double dblKK;
		double dblKU;

		/// <summary>
		/// The private parameterless constructor forces every row to be built with all its values.
		/// </summary>
		private OutgoMatrixRow() { }

		internal OutgoMatrixRow(int Version, int IdOutgo, Bet B, double KK, double KU) {
			intVersion = Version;
			intIdOutgo = IdOutgo;
			Bet = B;
			dblKK = KK;
			dblKU = KU;
		}
		internal int Version { get { return intVersion; } }
		internal int IdOutgo { get { return intIdOutgo; } }
		internal double KK { get { return dblKK; } }
		internal double KU { get { return dblKU; } }
	}

	/// <summary>
	/// One determinism matrix row: a bet group with either a value range or a specific bet. Its
	/// display name is computed once in the constructor.
	/// </summary>
	internal class DeterminismMatrixRow {
		int intVersion;
		int intIdOutgo;
		internal BetGroup BetGroup;
		internal Bet Bet;
		double dblValueFrom;
		double dblValueTo;
		string strBetName = "";

		private DeterminismMatrixRow() { }

		internal DeterminismMatrixRow(int Version, int IdOutgo, BetGroup BG, Bet B, double ValueFrom, double ValueTo) {
			intVersion = Version;
			intIdOutgo = IdOutgo;
			BetGroup = BG;
			Bet = B;
			dblValueFrom = ValueFrom;
			dblValueTo = ValueTo;

			// Value-type groups take their name from the range. Any other group uses the bet's own
			// name, so Bet must be non-null here.
			if (BetGroup.IsValueType) {
				// Equal bounds show a single number. The format gives at least one integer digit
				// and up to four decimals, so 2.5 shows as "2.5" and 3 as "3".
				if (dblValueFrom == dblValueTo) {
					strBetName = dblValueFrom.ToString("######0.####");
				} else {
					// A range starting at the group minimum shows as "any" if it also ends at the
					// maximum. Otherwise it shows a one-character prefix before the upper bound:
					// with min 0 and max 10, the range 0 to 2.5 gives that prefix followed by
					// "2.5".
					if (dblValueFrom == BetGroup.MinValue) {
						if (dblValueTo == BetGroup.MaxValue) {
							strBetName = "any";
						} else {
							strBetName = Convert.ToChar(8804).ToString() + dblValueTo.ToString("######0.####");
						}
					} else {
						// A range ending at the group maximum shows a different one-character
						// prefix before the lower bound. A range touching neither end reads like
						// "1.5 to 3".
						if (dblValueTo == BetGroup.MaxValue) {
							strBetName = Convert.ToChar(8805).ToString() + dblValueFrom.ToString("######0.####");
						} else {
							strBetName = dblValueFrom.ToString("######0.####") + " to " + dblValueTo.ToString("######0.####");
						}
					}
				}
			} else {
				strBetName = this.Bet.Name;
			}
		}

		internal int Version { get { return intVersion; } }
		internal int IdOutgo { get { return intIdOutgo; } }
		internal double ValueFrom { get { return dblValueFrom; } }
		internal double ValueTo { get { return dblValueTo; } }
		internal string BetName { get { return strBetName; } }
	}

	/// <summary>
	/// Add and Remove are hidden by new members that throw, so through this type the dictionary
	/// changes only via Update and Clear, which call the base methods.
	/// </summary>
	internal class ArbDictionary : Dictionary<long, Arb> {
		
		/// <summary>
		/// Root arbs, whose BasicArb values are reported to subscribers. Update and Clear drop
		/// entries from it.
		/// </summary>
		internal Collection<Arb> colRootArbs = new Collection<Arb>();
		/// <summary>
		/// Arbs grouped by the parent id they name, filled by AddOrphan.
		/// </summary>
		internal Dictionary<long, Collection<Arb>> dctOrphans = new Dictionary<long, Collection<Arb>>();

		internal EventCollection Events = new EventCollection();
		/// <summary>
		/// Favorite and hidden marks are keyed by EventBetSignature, not by arb id. A mark
		/// therefore applies to every arb with that signature, including arbs added later by
		/// Update.
		/// </summary>
		private Collection<string> colFavoriteArbs = new Collection<string>();
		//Deleted == Hidden
		private Collection<string> colDeletedArbs = new Collection<string>();

		/// <summary>
		/// Guards the dictionary, the root list, both mark collections and the bookie filter lists.
		/// </summary>
		private object objLock = new object();
		/// <summary>
		/// Null means no filter; SetBookieFilter stores null for empty input.
		/// </summary>
		internal ArrayList alForbiddenBookies;
		internal ArrayList alMustHaveBookies;

		/// <summary>
		/// The access state GetArbDetails last saw. It starts true, so the first limited-access
		/// call recomputes availability for every arb.
		/// </summary>
		private bool isFullAccess = true;

		internal ArbDictionary() {
			Initialize();
		}

		internal int RootArbsCount { get { return colRootArbs.Count; } }

		void Initialize() {
			#region Load favorite/deleted arbs

			LoadFavoritesAndDeleted();

			#endregion
		}

		private void LoadFavoritesAndDeleted() {
			// The reply's element 0 is a header "hiddenCount,version", followed by hidden
			// signatures and then favorites. For example, header "2,7" in a 5-element reply makes
			// elements 1–2 hidden and 3–4 favorites. A one-element reply is ignored. If element 0
			// is "logout", element 1 is passed on as the logout argument.
			string[] arrRes = ServerProxy.GetFavoritesAndDeleted(User.SessionID);
			if (!ServerProxy.IsConnected) return;
			if (arrRes == null) return;
			if (arrRes.Length == 1) return;
			if (arrRes[0].ToLower() == "logout") {
				User._UserLoggedOut(arrRes[1]);
				return;
			}

			//first entry: number of deleted arbs, version

			string[] arrHeader = arrRes[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			int intCurrentVersion = Convert.ToInt32(arrHeader[1]);

			int intToDeleteTilIndex = Convert.ToInt32(arrHeader[0]);
			// The Contains checks keep the collections free of duplicates.
			for (int i = 1; i <= intToDeleteTilIndex; i++) {
				if (!colDeletedArbs.Contains(arrRes[i])) colDeletedArbs.Add(arrRes[i]);
			}
			for (int i = intToDeleteTilIndex + 1; i < arrRes.Length; i++) {
				if (!colFavoriteArbs.Contains(arrRes[i])) colFavoriteArbs.Add(arrRes[i]);
			}
		}

		/// <summary>
		/// Before emptying, every root's basic arb is reported as deleted, with null as the new
		/// list, so subscribers drop them. Orphans and marks are left untouched.
		/// </summary>
		internal new void Clear() {
			lock (objLock) {
				if (BasicArbsChangedDelegates != null) {
					List<Arb> colBasicArbstoDelete = new List<Arb>();
					foreach (Arb ar in colRootArbs)
						if (ar.BasicArb != null) colBasicArbstoDelete.Add(ar.BasicArb);
					if (colBasicArbstoDelete.Count > 0)
						if (BasicArbsChangedDelegates != null)
							BasicArbsChangedDelegates(this, new BasicArbsChangedEventArgs(null, colBasicArbstoDelete));
				}

				colRootArbs.Clear();
				base.Clear();
			}
		}

		internal new void Add(long IdArb, Arb a) {
			throw new NotSupportedException();
		}

		internal new void Remove(long IdArb) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns null rather than throwing for an unknown id.
		/// </summary>
		internal Arb Find(long IdArb) {
			if (ContainsKey(IdArb)) return this[IdArb];
			return null;
		}

		/// <summary>
		/// The step order matters. Removed roots put their basic arbs on the delete list first.
		/// ChangeParent and the final FindBasic pass then append to the same lists, so one event
		/// covers the whole batch. A null argument skips its step.
		/// </summary>
		internal void Update(Collection<long> colArbsToRemove, Collection<Arb> arbsToAdd, Dictionary<long, ArrayList> dctChangeParents) {
			#region updateArbSync delegate
			lock (objLock) {
				#region Retrieve "list of basic arbs to delete"

				List<Arb> basicArbsToDelete = new List<Arb>();
				if (colArbsToRemove != null) {
					foreach (long IdArb in colArbsToRemove) {
						Arb ar = Find(IdArb);
						if (ar != null) {
							// Only a root arb contributes its basic arb here. Every found arb is
							// dropped from the dictionary and has Remove called on it.
							if (colRootArbs.Contains(ar)) {
								if (ar.BasicArb != null) basicArbsToDelete.Add(ar.BasicArb);
								colRootArbs.Remove(ar);
							}
							base.Remove(IdArb);
							ar.Remove();
						}
					}
				}
				#endregion

				#region Change parents
				if (dctChangeParents != null) {
					foreach (long IdParent in dctChangeParents.Keys) {
						foreach (long IdArb in dctChangeParents[IdParent]) {
							Arb ar = Find(IdArb);
							if (ar != null) ar.ChangeParent(IdParent, basicArbsToDelete);
						}
					}
				}
				#endregion

				#region Add arbs to ArbDictionary

				if (arbsToAdd != null) {
					// Access level is read once for the whole batch.
					bool blnFullAccess = User.FullAccess;

					foreach (Arb ar in arbsToAdd) {
						// For an id already present, the stored arb is moved to the incoming
						// IdParentArb. The incoming object itself is not stored.
						if (ContainsKey(ar.IdArb)) {
							//can this happen?
							this[ar.IdArb].ChangeParent(ar.IdParentArb, basicArbsToDelete);
						} else {
							ar.Owner = this;
							ar.IsDeleted = colDeletedArbs.Contains(ar.EventBetSignature);
							ar.IsFavorite = colFavoriteArbs.Contains(ar.EventBetSignature);
							if (blnFullAccess) {
								ar.IsAvailable = true;
							} else {
								// With limits min 2 and max 5: MinProfit 1.5 with MaxProfit NaN is
								// available; MinProfit 1.5 with MaxProfit 6 is not; MinProfit 3 is
								// not.
								ar.IsAvailable = ((ar.MinProfit <= User.MinProfitLimit) && (Double.IsNaN(ar.MaxProfit) || ar.MaxProfit <= User.MaxProfitLimit));
							}
							base.Add(ar.IdArb, ar);
						}
					}
				}
				#endregion

				#region Finally, retrieve "basicArbsToAdd" and call 'basicArbsChanged'

				List<Arb> basicArbsToAdd = new List<Arb>();
				// FindBasic fills both lists by ref. The event fires only if at least one list is
				// non-empty.
				foreach (Arb ar in colRootArbs) ar.FindBasic(ref basicArbsToAdd, ref basicArbsToDelete);
				if (BasicArbsChangedDelegates != null && basicArbsToAdd.Count + basicArbsToDelete.Count > 0)
					BasicArbsChangedDelegates(this, new BasicArbsChangedEventArgs(basicArbsToAdd, basicArbsToDelete));

				#endregion
			}
			#endregion
		}

		#region BasicArbsChanged event & delegate

		internal delegate void BasicArbsChangedDelegate(object sender, BasicArbsChangedEventArgs e);

		private BasicArbsChangedDelegate BasicArbsChangedDelegates;
		internal event BasicArbsChangedDelegate BasicArbsChanged {
			add {
				#region Adds an event handler for this event (using a lock)
				// Compare-and-swap loop: it retries until the field still holds the value read
				// before combining, so concurrent subscribes and unsubscribes don't overwrite each
				// other.
				BasicArbsChangedDelegate OldValue, NewValue,
					CurrentValue = BasicArbsChangedDelegates;
				do {
					OldValue = CurrentValue;
					NewValue = (BasicArbsChangedDelegate)BasicArbsChangedDelegate.Combine(OldValue, value);
					CurrentValue = System.Threading.Interlocked.CompareExchange(ref BasicArbsChangedDelegates,
						NewValue, OldValue);
				}
				while (CurrentValue != OldValue);
				#endregion
			}
			remove {
				#region Removes an event handler for this event (using a lock)
				// Same retry loop as add, but removing the handler.
				BasicArbsChangedDelegate OldValue, NewValue,
					CurrentValue = BasicArbsChangedDelegates;
				do {
					OldValue = CurrentValue;
					NewValue = (BasicArbsChangedDelegate)BasicArbsChangedDelegate.Remove(OldValue, value);
					CurrentValue = System.Threading.Interlocked.CompareExchange(ref BasicArbsChangedDelegates,
						NewValue, OldValue);
				}
				while (CurrentValue != OldValue);
				#endregion
			}
		}
		#endregion

		#region Methods related to filtering bookies

		/// <summary>
		/// Non-empty lists are stored as shallow clones, so later changes to the caller's lists
		/// have no effect; null or empty clears that filter. Every arb is rechecked before the root
		/// pass, so FindBasic sees the updated filter results.
		/// </summary>
		internal void SetBookieFilter(ArrayList ForbiddenBookies, ArrayList MustHaveBookies) {
			lock (objLock) {
				if (ForbiddenBookies == null || ForbiddenBookies.Count < 1) {
					alForbiddenBookies = null;
				} else {
					alForbiddenBookies = (ArrayList)ForbiddenBookies.Clone();
				}
				if (MustHaveBookies == null || MustHaveBookies.Count < 1) {
					alMustHaveBookies = null;
				} else {
					alMustHaveBookies = (ArrayList)MustHaveBookies.Clone();
				}

				//first, check every arb 
				foreach (Arb ar in Values) {
					ar.CheckBookieFilter();
				}
				//then pass filter results to base arbs
				List<Arb> basicArbsToAdd = new List<Arb>();
				List<Arb> basicArbsToDelete = new List<Arb>();
				foreach (Arb ar in colRootArbs) {
					ar.FindBasic(ref basicArbsToAdd, ref basicArbsToDelete);
				}

				if (BasicArbsChangedDelegates != null && basicArbsToAdd.Count + basicArbsToDelete.Count > 0)
					BasicArbsChangedDelegates(this, new BasicArbsChangedEventArgs(basicArbsToAdd, basicArbsToDelete));
			}
		}
		#endregion

		/// <summary>
		/// Returns the basic arbs of all root arbs.
		/// </summary>
		/// <returns></returns>
		internal List<Arb> GetBasicArbs() {
			// Returns a new list built under the lock, so callers can enumerate it while Update
			// runs.
			lock (objLock) {
				List<Arb> arbs = new List<Arb>();
				foreach (Arb ar in colRootArbs) {
					if (ar.BasicArb != null) {
						arbs.Add(ar.BasicArb);
					}
				}
				return arbs;
			}
		}

		internal void MarkArbAsFavorite(Arb a, bool isFavorite) {
			// Update runs on the sync thread under the same lock, and reads and sets these marks too.
			lock (objLock) {
				// If the mark is already in the requested state, the method returns without
				// contacting the server. Setting a favorite clears the hidden mark; clearing a
				// favorite leaves hidden as it was.
				if (colFavoriteArbs.Contains(a.EventBetSignature) == isFavorite) return;

				if (isFavorite) {
					colDeletedArbs.Remove(a.EventBetSignature);
					colFavoriteArbs.Add(a.EventBetSignature);
				} else {
					colFavoriteArbs.Remove(a.EventBetSignature);
				}
				// The mark is applied to every arb that shares the signature.
				foreach (Arb ar in this.Values) {
					if (ar.EventBetSignature == a.EventBetSignature) {
						ar.IsFavorite = isFavorite;
						if (isFavorite) ar.IsDeleted = false;
					}
				}
			}
			// The server call happens after the lock is released, so Update is not held up while
			// it runs.
			ServerProxy.MarkArbFavorite(User.SessionID, a.IdEvent, a.BetSignature, isFavorite);
		}

		internal void MarkArbAsDeleted(Arb a, bool isDelete) {
			// Under Update's lock, as in MarkArbAsFavorite.
			lock (objLock) {
				// Mirrors MarkArbAsFavorite: hiding clears the favorite mark, and unhiding leaves
				// favorite as it was.
				if (colDeletedArbs.Contains(a.EventBetSignature) == isDelete) return;

				if (isDelete) {
					colDeletedArbs.Add(a.EventBetSignature);
					colFavoriteArbs.Remove(a.EventBetSignature);
				} else {
					colDeletedArbs.Remove(a.EventBetSignature);
				}
				foreach (Arb ar in this.Values) {
					if (ar.EventBetSignature == a.EventBetSignature) {
						ar.IsDeleted = isDelete;
						if (isDelete) ar.IsFavorite = false;
					}
				}
			}
			ServerProxy.MarkArbDeleted(User.SessionID, a.IdEvent, a.BetSignature, isDelete);
		}

		/// <summary>
		/// Reports an arb error together with the text typed by the user to the server.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="strComment">The reason why the user can't execute the arb (empty if the user doesn't write something in the message box).</param>
		internal void MarkArbError(Arb a, string strComment) {
			// An empty SessionID counts as not logged in.
			if (User.SessionID == "") throw new Exception("User is not logged in.");
			ServerProxy.MarkArbError(User.SessionID, a.IdArb, strComment);
		}

		#region GetArbDetails

		/// <summary>
		/// Element 0 of the reply is an optional "remaining$" prefix followed by a comma list. The
		/// list's first field is skipped; the rest are section counts, and the sections follow one
		/// another from element 1. For example, counts 2,3,0,1,4,4,2 give start indexes
		/// 1,3,6,6,7,11,15. Sections 0–6 are: determinism rows, determinism matrix rows, outgo
		/// rows, outgo matrix rows, arbs, stakes and site data. Rows split on "!".
		/// </summary>
		internal Dictionary<long, Arb> GetArbDetails(Arb a, out ArbExplanation ae) {
			Dictionary<long, Arb> detailedArbs;
			#region GetArbDetails

			if (ArbSync.AllArbs == null) throw new InvalidOperationException("ArbSync is not initialized.");

			ae = null;

			//recalculate demo limits for possible newly loaded arbs			
			if (User.FullAccess == false) {
				// On the first limited-access call after full access, availability is recomputed
				// for all arbs. An unavailable arb then returns null without contacting the
				// server.
				if (this.isFullAccess) {
					//if last user flag was full access, set flag to false and refresh isAvailable of each arb
					//because last flag was true isAvailable of arbs may be incorrect. 
					this.isFullAccess = false;
					foreach (Arb ar in ArbSync.AllArbs.Values) {
						ar.IsAvailable = ((ar.MinProfit <= User.MinProfitLimit)
								&& (Double.IsNaN(ar.MaxProfit) || ar.MaxProfit <= User.MaxProfitLimit));
					}
				}

				if (!a.IsAvailable) return null;
			}

			string[] arrRes = ServerProxy.GetArbData(User.SessionID, a.IdEvent, a.BetSignature);

			// Null is returned for a disconnect, an empty reply, logout or "error"; in each case
			// ae stays null.
			if (!ServerProxy.IsConnected) return null;
			if (arrRes == null || arrRes.Length < 1) return null;

			if (arrRes[0].ToLower().Trim() == "logout") {
				User._UserLoggedOut(arrRes[1]);
				return null;
			}
			if (arrRes[0].ToLower().Trim() == "error") {
				return null;
			}

			// "4$rest" sets TrialArbs_Remaining to 4 and parses "rest". A bare "0$" records the
			// count and returns null.
			int intSepPos = arrRes[0].IndexOf("$");
			if (intSepPos >= 0) {
				//we have remaining info
				User.TrialArbs_Remaining = Convert.ToInt32(arrRes[0].Substring(0, intSepPos));
				if (arrRes[0].Length == intSepPos + 1) {
					return null;
				}
				arrRes[0] = arrRes[0].Substring(intSepPos + 1);
			}

			// Parses numbers with "." as the decimal separator, whatever the machine culture.
			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			nfi.NumberDecimalSeparator = ".";

			string[] arrData = arrRes[0].Split(new char[] { ',' });
			int[] arrCounts = new int[arrData.Length - 1];
			int[] arrStartIndex = new int[arrCounts.Length];
			arrStartIndex[0] = 1;
			for (int i = 0; i < arrCounts.Length; i++) {
				arrCounts[i] = Convert.ToInt32(arrData[i + 1]);
				if (i < arrCounts.Length - 1) arrStartIndex[i + 1] = arrStartIndex[i] + arrCounts[i];
			}

			ae = new ArbExplanation();

			//DetermimismMatrix
			for (int i = arrStartIndex[0]; i < arrStartIndex[0] + arrCounts[0]; i++) {
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				ae.AddDeterminismRow(Convert.ToInt32(arrRow[0]), Convert.ToInt32(arrRow[2]), ArbSync.Bets.BetGroups[Convert.ToInt32(arrRow[1])]);

			}
			//Outgo
			for (int i = arrStartIndex[2]; i < arrStartIndex[2] + arrCounts[2]; i++) {
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				ae.AddOutgoRow(Convert.ToInt32(arrRow[0]), Convert.ToInt32(arrRow[1]));

			}

			Collection<int> colIdsToRetrieve = new Collection<int>();
			ArrayList arrMatrixRows = new ArrayList();
			// Matrix rows are buffered first, collecting each distinct bet id of a non-value
			// group. This lets all those bets be fetched in one GetBetsByIdS call before the rows
			// are added.
			for (int i = arrStartIndex[1]; i < arrStartIndex[1] + arrCounts[1]; i++) {
				//we first have to retrieve a list with all Bets
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				int intIdBet = Convert.ToInt32(arrRow[3]);
				int intIdBetGroup = Convert.ToInt32(arrRow[2]);
				if (!ArbSync.Bets.BetGroups[intIdBetGroup].IsValueType) {
					if (!colIdsToRetrieve.Contains(intIdBet)) colIdsToRetrieve.Add(intIdBet);
				}
				arrMatrixRows.Add(new object[] { 
					Convert.ToInt32(arrRow[0])	// Version
					, Convert.ToInt32(arrRow[1])// IdOutgo
					, intIdBetGroup	// BetGroup
					, intIdBet			// Bet
					, Convert.ToDouble(arrRow[4], nfi)	// ValueFrom
					, Convert.ToDouble(arrRow[5], nfi)	// ValueTo
				});
			}

			detailedArbs = new Dictionary<long, Arb>();

			for (int i = arrStartIndex[4]; i < arrStartIndex[4] + arrCounts[4]; i++) {
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				// Detail arbs inherit the hidden and favorite marks of a and are checked against
				// the current bookie filter.
				Arb ar = new Arb(Convert.ToInt64(arrRow[0]), Convert.ToInt64(arrRow[1]), a.Event, arrRow[2], a.BetSignature, Convert.ToDouble(arrRow[3], nfi), Convert.ToDouble(arrRow[4], nfi), true);
				ar.IsDeleted = a.IsDeleted;
				ar.IsFavorite = a.IsFavorite;
				ar.CheckBookieFilter(alForbiddenBookies, alMustHaveBookies);
				detailedArbs.Add(ar.IdArb, ar);
			}
			Dictionary<int, Bet> dctRetrievedBets = ArbSync.Bets.GetBetsByIdS(colIdsToRetrieve);
			foreach (object[] o in arrMatrixRows) {
				ae.AddDeterminismMatrixRow((int)o[0], (int)o[1], ArbSync.Bets.BetGroups[(int)o[2]],
					(dctRetrievedBets.ContainsKey((int)o[3]) ? dctRetrievedBets[(int)o[3]] : null),
					(double)o[4], (double)o[5]);
			}

			for (int i = arrStartIndex[5]; i < arrStartIndex[5] + arrCounts[5]; i++) {
				//overwrite loaded odds
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				// Rows are addressed by arb id and bet index. Odds must match the loaded odds
				// exactly or an ArgumentException escapes; on a match only the stake is
				// overwritten.
				ArbBet ab = detailedArbs[Convert.ToInt64(arrRow[0])].ArbBets[Convert.ToInt32(arrRow[1])];
				if (Convert.ToDouble(arrRow[2], nfi) != ab.Odds) throw new ArgumentException("Odds mismatch.");
				ab.dblStake = Convert.ToDouble(arrRow[3], nfi);
			}

			for (int i = arrStartIndex[3]; i < arrStartIndex[3] + arrCounts[3]; i++) {
				//Outgo Matrix has to be send after detailed odds because we want to fill odds and performance data of the specific matrix row
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				ae.AddOutgoMatrixRow(Convert.ToInt32(arrRow[0]), Convert.ToInt32(arrRow[1]), ArbSync.Bets.FindById(Convert.ToInt32(arrRow[2])), Convert.ToDouble(arrRow[3], nfi), Convert.ToDouble(arrRow[4], nfi));
			}

			//ComplementaryOddsStakes
			for (int i = arrStartIndex[6]; i < arrStartIndex[6] + arrCounts[6]; i++) {
				//Update SiteData in ArbBet-Objects
				string[] arrRow = arrRes[i].Split(new string[] { "!" }, StringSplitOptions.None);
				ArbBet ab = detailedArbs[Convert.ToInt64(arrRow[0])].ArbBets[Convert.ToInt32(arrRow[1])];
				// Field 13 is passed second, and fields 3 and 4 are passed swapped relative to
				// their order in the row.
				ab.UpdateSiteData(Convert.ToInt32(arrRow[2]), Convert.ToInt64(arrRow[13]), arrRow[4], arrRow[3], arrRow[5], arrRow[6], arrRow[7], arrRow[8], arrRow[9], arrRow[10], arrRow[11], arrRow[12]);
			}


			return detailedArbs;

			#endregion
		}
		#endregion

		/// <summary>
		/// Groups arbs by IdParentArb without taking objLock; the same arb is stored once per
		/// parent.
		/// </summary>
		internal void AddOrphan(Arb a) {
			Collection<Arb> orphans = null;
			if (dctOrphans.ContainsKey(a.IdParentArb)) {
				orphans = dctOrphans[a.IdParentArb];
			} else {
				orphans = new Collection<Arb>();
				dctOrphans.Add(a.IdParentArb, orphans);
			}
			if (!orphans.Contains(a)) orphans.Add(a);
		}
	}

	/// <summary>
	/// From Clear, NewBasicArbs is null, not empty.
	/// </summary>
	internal class BasicArbsChangedEventArgs : EventArgs {
		internal List<Arb> NewBasicArbs;
		internal List<Arb> BasicArbsToDelete;

		internal BasicArbsChangedEventArgs(List<Arb> NewBasicArbs, List<Arb> BasicArbsToDelete) {
			this.NewBasicArbs = NewBasicArbs;
			this.BasicArbsToDelete = BasicArbsToDelete;
		}
	}
}
