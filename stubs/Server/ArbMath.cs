// Stand-in for the real server's arb-details computations (GetArbData, GetStakes,
// GetRegularTemplate): outcomes, returns, stakes and profits worked out from the odds and from
// what each bet returns on each result of its sport (DataBet.KK/KU). The stand-in server builds
// the plain inputs below from its data file and calls these methods; the reply formats are in
// stubs/README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace StandIn
{
    public static class ArbMath
    {
        public const int CorrectScore = 2;
        public const int DrawHalfTime = 3;
        const double Eps = 1e-9;

        #region Inputs

        /// <summary>A bet group as GetStartData sends it; Increment &gt; 0 is a value type.</summary>
        public class Group
        {
            public int Id;
            public int IdEventType;
            public double MinValue, MaxValue, Increment;
            public int MappingType;
        }

        /// <summary>KK[r], KU[r]: what the bet returns on result r of its sport (index into the
        /// sport's results): KK x odds x stake + KU x stake. ValueFrom/ValueTo: the range of the
        /// group's value the bet wins on (value-type groups).</summary>
        public class Bet
        {
            public int Id;
            public int IdBetGroup;
            public double ValueFrom, ValueTo;
            public double[] KK, KU;
        }

        public class Quote
        {
            public int IdSite;
            public long IdSiteEventOdds;
            public string Link, BetSiteRaw, BetGroupSiteRaw, EventSiteId, EventSiteName, EventTypeSiteId,
                EventTypeSiteName, EventGroupSiteId, EventGroupSiteName, BetSiteId;
        }

        public class Leg
        {
            public int IdBet;
            public double Odds;
            public Quote[] Quotes;
        }

        public class Arb
        {
            public long IdArb;
            public long IdParentArb;
            public Leg[] Legs;
        }

        #endregion

        #region Outcomes

        /// <summary>One outcome: the results on which every bet of the arb returns the same, a
        /// cell per determinism column (a bet, or a value range), and each bet's (KK, KU).</summary>
        class Outcome
        {
            internal int Id;
            internal List<int> Results = new List<int>();
            internal int[] CellBet;
            internal double[] From, To;
            internal double[][] Returns;
        }

        static bool IsValueType(Group g) { return g.Increment > 0; }

        static bool IsRegular(Group g) { return g.MappingType == CorrectScore || g.MappingType == DrawHalfTime; }

        /// <summary>The determinism columns: the groups of the arb's bets, correct-score and
        /// half-time/full-time groups first, then by id.</summary>
        static List<Group> Columns(int[] idBets, IDictionary<int, Bet> bets, IDictionary<int, Group> groups)
        {
            return idBets.Select(id => bets[id].IdBetGroup).Distinct().Select(id => groups[id])
                .OrderBy(g => IsRegular(g) ? 0 : 1).ThenBy(g => g.Id).ToList();
        }

        /// <summary>MinValue, MinValue + Increment, ... MaxValue (value-type groups).</summary>
        static double[] Values(Group g)
        {
            if (!IsValueType(g)) return null;
            int n = (int)Math.Round((g.MaxValue - g.MinValue) / g.Increment);
            double[] v = new double[n + 1];
            for (int i = 0; i <= n; i++) v[i] = g.MinValue + i * g.Increment;
            v[n] = g.MaxValue;
            return v;
        }

        /// <summary>The values of a value-type group that fit result r, from the group's bets
        /// (ValueFrom..ValueTo = the values a bet wins outright on): a bet that wins outright keeps
        /// its range, a lost one rules its range out, a half win, half loss or refund keeps the
        /// values just outside its range. Null when they contradict one another.</summary>
        static bool[] Fit(Group g, double[] values, List<Bet> groupBets, int r)
        {
            bool[] fit = new bool[values.Length];
            for (int v = 0; v < values.Length; v++)
            {
                fit[v] = true;
                foreach (Bet b in groupBets)
                {
                    bool inside = values[v] >= b.ValueFrom - Eps && values[v] <= b.ValueTo + Eps;
                    bool next = Math.Abs(values[v] - (b.ValueFrom - g.Increment)) < Eps || Math.Abs(values[v] - (b.ValueTo + g.Increment)) < Eps;
                    if (b.KK[r] == 1 && b.KU[r] == 0) fit[v] &= inside;
                    else if (b.KK[r] == 0 && b.KU[r] == 0) fit[v] &= !inside;
                    else fit[v] &= next;
                }
            }
            return fit.Contains(true) ? fit : null;
        }

        /// <summary>The results grouped by what the arb's bets return on them, each group one
        /// outcome, ordered by its cells (a bet by its place in the group, a range by its start)
        /// and numbered 1, 2, ... in that order.</summary>
        static List<Outcome> Outcomes(int[] idBets, IDictionary<int, Bet> bets, IDictionary<int, Group> groups)
        {
            Bet[] legs = idBets.Select(id => bets[id]).ToArray();
            List<Group> cols = Columns(idBets, bets, groups);
            List<Bet>[] colBets = cols.Select(g => bets.Values.Where(b => b.IdBetGroup == g.Id).OrderBy(b => b.Id).ToList()).ToArray();
            double[][] values = cols.Select(g => Values(g)).ToArray();

            Dictionary<string, Outcome> byReturns = new Dictionary<string, Outcome>();
            List<Outcome> list = new List<Outcome>();
            for (int r = 0; r < legs[0].KK.Length; r++)
            {
                string key = string.Join(";", legs.Select(b => Num(b.KK[r]) + "/" + Num(b.KU[r])));
                Outcome o;
                if (!byReturns.TryGetValue(key, out o))
                {
                    o = new Outcome();
                    o.Returns = legs.Select(b => new double[] { b.KK[r], b.KU[r] }).ToArray();
                    byReturns.Add(key, o);
                    list.Add(o);
                }
                o.Results.Add(r);
            }

            double[][] sortKeys = new double[list.Count][];
            for (int n = 0; n < list.Count; n++)
            {
                Outcome o = list[n];
                int r0 = o.Results[0];
                o.CellBet = new int[cols.Count];
                o.From = new double[cols.Count];
                o.To = new double[cols.Count];
                sortKeys[n] = new double[cols.Count + 1];
                for (int i = 0; i < cols.Count; i++)
                {
                    if (IsValueType(cols[i]))
                    {
                        // the range from the smallest to the largest value that fits one of the
                        // outcome's results; the whole range when none does
                        o.From[i] = cols[i].MaxValue;
                        o.To[i] = cols[i].MinValue;
                        foreach (int r in o.Results)
                        {
                            bool[] fit = Fit(cols[i], values[i], colBets[i], r);
                            for (int v = 0; fit != null && v < fit.Length; v++)
                            {
                                if (!fit[v]) continue;
                                o.From[i] = Math.Min(o.From[i], values[i][v]);
                                o.To[i] = Math.Max(o.To[i], values[i][v]);
                            }
                        }
                        if (o.From[i] > o.To[i])
                        {
                            o.From[i] = cols[i].MinValue;
                            o.To[i] = cols[i].MaxValue;
                        }
                        sortKeys[n][i] = o.From[i];
                    }
                    else
                    {
                        // the arb's bet of this group that returns something here, else the
                        // group's bet that wins here, else the arb's first bet of the group
                        Bet cell = legs.FirstOrDefault(b => b.IdBetGroup == cols[i].Id && (b.KK[r0] > 0 || b.KU[r0] > 0))
                            ?? colBets[i].FirstOrDefault(b => b.KK[r0] > 0)
                            ?? legs.First(b => b.IdBetGroup == cols[i].Id);
                        o.CellBet[i] = cell.Id;
                        sortKeys[n][i] = colBets[i].IndexOf(cell);
                    }
                }
                sortKeys[n][cols.Count] = n;
            }
            List<Outcome> sorted = Enumerable.Range(0, list.Count).OrderBy(n => sortKeys[n], new KeyOrder()).Select(n => list[n]).ToList();
            for (int n = 0; n < sorted.Count; n++) sorted[n].Id = n + 1;
            return sorted;
        }

        class KeyOrder : IComparer<double[]>
        {
            public int Compare(double[] x, double[] y)
            {
                for (int i = 0; i < x.Length; i++)
                    if (x[i] != y[i]) return x[i].CompareTo(y[i]);
                return 0;
            }
        }

        /// <summary>Income of each outcome per unit staked on each bet: KK x odds + KU.</summary>
        static double[][] Incomes(List<Outcome> outcomes, double[] odds)
        {
            return outcomes.Select(o => o.Returns.Select((r, j) => r[0] * odds[j] + r[1]).ToArray()).ToArray();
        }

        #endregion

        #region Stakes

        /// <summary>Shares of the total (summing to 1) that make the smallest outcome income as
        /// large as can be.</summary>
        static double[] Balanced(double[][] inc, out double minIncome)
        {
            int n = inc[0].Length;
            // variables x0..x(n-1), z: maximise z with z - income_o(x) <= 0 and sum x = 1
            List<double[]> a = new List<double[]>();
            List<int> sense = new List<int>();
            List<double> b = new List<double>();
            foreach (double[] row in inc)
            {
                double[] r = new double[n + 1];
                for (int j = 0; j < n; j++) r[j] = -row[j];
                r[n] = 1;
                a.Add(r); sense.Add(-1); b.Add(0);
            }
            double[] sum = new double[n + 1];
            for (int j = 0; j < n; j++) sum[j] = 1;
            a.Add(sum); sense.Add(0); b.Add(1);
            double[] c = new double[n + 1];
            c[n] = 1;
            double[] x = Maximise(c, a.ToArray(), sense.ToArray(), b.ToArray());
            minIncome = x[n];
            return x.Take(n).ToArray();
        }

        /// <summary>Shares that make outcome f's income as large as can be while every other
        /// outcome brings back at least floor.</summary>
        static double[] Forced(double[][] inc, int f, double floor)
        {
            int n = inc[0].Length;
            List<double[]> a = new List<double[]>();
            List<int> sense = new List<int>();
            List<double> b = new List<double>();
            for (int o = 0; o < inc.Length; o++)
            {
                if (o == f) continue;
                a.Add(inc[o]); sense.Add(1); b.Add(floor);
            }
            a.Add(Enumerable.Repeat(1.0, n).ToArray()); sense.Add(0); b.Add(1);
            return Maximise(inc[f], a.ToArray(), sense.ToArray(), b.ToArray());
        }

        /// <summary>Two-phase simplex (Bland's rule): maximises c.x subject to a[i].x (sense -1 &lt;=,
        /// 0 =, 1 &gt;=) b[i] with b[i] &gt;= 0 and x &gt;= 0. Null when nothing meets the rows.</summary>
        static double[] Maximise(double[] c, double[][] a, int[] sense, double[] b)
        {
            int m = a.Length, n = c.Length, cols = n + 2 * m;
            double[][] t = new double[m + 1][];
            int[] basis = new int[m];
            for (int i = 0; i < m; i++)
            {
                t[i] = new double[cols + 1];
                Array.Copy(a[i], t[i], n);
                t[i][n + i] = -sense[i];
                if (sense[i] >= 0) t[i][n + m + i] = 1;
                t[i][cols] = b[i];
                basis[i] = sense[i] < 0 ? n + i : n + m + i;
            }
            // phase 1: maximise minus the sum of the artificial variables
            t[m] = new double[cols + 1];
            for (int i = 0; i < m; i++)
            {
                if (sense[i] < 0) continue;
                for (int j = 0; j <= cols; j++) t[m][j] -= t[i][j];
                t[m][n + m + i] = 0;
            }
            Run(t, basis, cols);
            if (t[m][cols] < -1e-7) return null;
            for (int i = 0; i < m; i++)
            {
                if (basis[i] < n + m) continue;
                for (int j = 0; j < n + m; j++)
                    if (Math.Abs(t[i][j]) > Eps) { Pivot(t, basis, i, j); break; }
            }
            // phase 2, artificial columns shut out
            t[m] = new double[cols + 1];
            for (int j = 0; j < n; j++) t[m][j] = -c[j];
            for (int i = 0; i < m; i++)
            {
                double f = t[m][basis[i]];
                if (f != 0) for (int j = 0; j <= cols; j++) t[m][j] -= f * t[i][j];
            }
            Run(t, basis, n + m);
            double[] x = new double[n];
            for (int i = 0; i < m; i++)
                if (basis[i] < n) x[basis[i]] = t[i][cols];
            return x;
        }

        static void Run(double[][] t, int[] basis, int usable)
        {
            int m = basis.Length, cols = t[0].Length - 1;
            while (true)
            {
                int e = -1;
                for (int j = 0; j < usable && e < 0; j++)
                    if (t[m][j] < -Eps) e = j;
                if (e < 0) return;
                int l = -1;
                for (int i = 0; i < m; i++)
                {
                    if (t[i][e] <= Eps) continue;
                    if (l < 0) { l = i; continue; }
                    double d = t[i][cols] / t[i][e] - t[l][cols] / t[l][e];
                    if (d < -Eps || (d <= Eps && basis[i] < basis[l])) l = i;
                }
                if (l < 0) return;
                Pivot(t, basis, l, e);
            }
        }

        static void Pivot(double[][] t, int[] basis, int r, int e)
        {
            double p = t[r][e];
            for (int j = 0; j < t[r].Length; j++) t[r][j] /= p;
            for (int i = 0; i < t.Length; i++)
            {
                if (i == r || t[i][e] == 0) continue;
                double f = t[i][e];
                for (int j = 0; j < t[i].Length; j++) t[i][j] -= f * t[r][j];
            }
            basis[r] = e;
        }

        #endregion

        #region Operations

        public static string Num(double d)
        {
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>"idEvent;idBet,odds,idSite,idSite;..." as Arb.LoadBetsShort/LoadBetsFull read it.</summary>
        public static string Signature(long idEvent, Leg[] legs)
        {
            StringBuilder sb = new StringBuilder(idEvent.ToString(CultureInfo.InvariantCulture));
            foreach (Leg l in legs)
            {
                sb.Append(';').Append(l.IdBet).Append(',').Append(Num(l.Odds));
                foreach (Quote q in l.Quotes ?? new Quote[0]) sb.Append(',').Append(q.IdSite);
            }
            return sb.ToString();
        }

        /// <summary>Smallest and largest outcome profit, in percent rounded to 2 decimals, at the
        /// balanced stakes.</summary>
        public static void Profits(int[] idBets, double[] odds, IDictionary<int, Bet> bets, IDictionary<int, Group> groups,
            out double minProfit, out double maxProfit)
        {
            double[] x;
            Profits(Incomes(Outcomes(idBets, bets, groups), odds), out x, out minProfit, out maxProfit);
        }

        static void Profits(double[][] inc, out double[] x, out double minProfit, out double maxProfit)
        {
            double z;
            x = Balanced(inc, out z);
            double[] shares = x;
            double[] income = inc.Select(row => row.Select((v, j) => v * shares[j]).Sum()).ToArray();
            minProfit = Math.Round((income.Min() - 1) * 100, 2);
            maxProfit = Math.Round((income.Max() - 1) * 100, 2);
        }

        /// <summary>The reply of GetArbData for the arbs among the given ones whose bets are those
        /// of betSignature.</summary>
        public static string[] GetArbData(long idEvent, string betSignature, IEnumerable<Arb> arbs,
            IDictionary<int, Bet> bets, IDictionary<int, Group> groups, int trialRemaining)
        {
            int[] idBets = betSignature.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => int.Parse(t.Trim(), CultureInfo.InvariantCulture)).ToArray();
            List<Arb> found = arbs.Where(ar => ar.Legs.Length == idBets.Length
                && ar.Legs.All(l => idBets.Contains(l.IdBet))).ToList();
            if (found.Count == 0) return new string[] { "error" };

            List<Group> cols = Columns(idBets, bets, groups);
            List<Outcome> outcomes = Outcomes(idBets, bets, groups);
            // correct-score and half-time/full-time arbs get no matrix: the client asks
            // GetRegularTemplate for a typed result instead
            bool explained = !cols.Any(IsRegular);

            List<string>[] s = new List<string>[7];
            for (int i = 0; i < 7; i++) s[i] = new List<string>();

            // a column whose cell is the same on every outcome tells nothing and is left out,
            // unless no column tells anything; an arb without a matrix sends only its correct-score or
            // half-time/full-time column (ucArbDetails lays the typed-result cell out for one column)
            List<int> shown = Enumerable.Range(0, cols.Count).Where(i => explained && outcomes.Any(o => o.CellBet[i] != outcomes[0].CellBet[i]
                || o.From[i] != outcomes[0].From[i] || o.To[i] != outcomes[0].To[i])).ToList();
            if (shown.Count == 0) shown.Add(0);

            // 0 determinism rows "Version!IdBetGroup!OrderIndex"
            for (int n = 0; n < shown.Count; n++)
                s[0].Add("1!" + cols[shown[n]].Id + "!" + (n + 1));
            if (explained)
            {
                foreach (Outcome o in outcomes)
                {
                    // 1 determinism matrix "Version!IdOutgo!IdBetGroup!IdBet!ValueFrom!ValueTo"
                    foreach (int i in shown)
                        s[1].Add("1!" + o.Id + "!" + cols[i].Id + "!" + o.CellBet[i] + "!"
                            + (IsValueType(cols[i]) ? Num(o.From[i]) + "!" + Num(o.To[i]) : "0!0"));
                    // 2 outgo "Version!IdOutgo"
                    s[2].Add("1!" + o.Id);
                    // 3 outgo matrix "Version!IdOutgo!IdBet!KK!KU", the bets that return something
                    for (int j = 0; j < idBets.Length; j++)
                        if (o.Returns[j][0] > 0 || o.Returns[j][1] > 0)
                            s[3].Add("1!" + o.Id + "!" + idBets[j] + "!" + Num(o.Returns[j][0]) + "!" + Num(o.Returns[j][1]));
                }
            }

            foreach (Arb ar in found)
            {
                // legs in the order of betSignature, so every arb has the same columns
                Leg[] legs = idBets.Select(id => ar.Legs.First(l => l.IdBet == id)).ToArray();
                double[] x;
                double minProfit, maxProfit;
                Profits(Incomes(outcomes, legs.Select(l => l.Odds).ToArray()), out x, out minProfit, out maxProfit);

                // 4 arbs "IdArb!IdParentArb!Signature!MinProfit!MaxProfit"
                s[4].Add(ar.IdArb + "!" + ar.IdParentArb + "!" + Signature(idEvent, legs) + "!" + Num(minProfit) + "!" + Num(maxProfit));
                for (int j = 0; j < legs.Length; j++)
                {
                    // 5 stakes "IdArb!IdBet!Odds!Stake" for a total of 100, the odds as in the signature
                    s[5].Add(ar.IdArb + "!" + legs[j].IdBet + "!" + Num(legs[j].Odds) + "!" + Num(Math.Round(x[j] * 100, 2)));
                    // 6 site data, the 14 fields ArbDictionary.GetArbDetails hands to UpdateSiteData
                    foreach (Quote q in legs[j].Quotes ?? new Quote[0])
                        s[6].Add(string.Join("!", new string[] { ar.IdArb.ToString(CultureInfo.InvariantCulture),
                            legs[j].IdBet.ToString(CultureInfo.InvariantCulture), q.IdSite.ToString(CultureInfo.InvariantCulture),
                            q.BetGroupSiteRaw, q.BetSiteRaw, q.Link, q.EventSiteId, q.EventSiteName,
                            q.EventTypeSiteId, q.EventTypeSiteName, q.EventGroupSiteId, q.EventGroupSiteName, q.BetSiteId,
                            q.IdSiteEventOdds.ToString(CultureInfo.InvariantCulture) }.Select(f => f ?? "")));
                }
            }

            // header: the number of versions, then each section's row count
            List<string> reply = new List<string>();
            reply.Add((trialRemaining >= 0 ? trialRemaining + "$" : "") + "1," + string.Join(",", s.Select(l => l.Count.ToString(CultureInfo.InvariantCulture))));
            foreach (List<string> l in s) reply.AddRange(l);
            return reply.ToArray();
        }

        /// <summary>Each bet's stake for totalStake: outcome idOutgoForced (an id GetArbData sent
        /// for these bets) as high as can be while no other outcome loses, or, where that can't
        /// be had, none does worse than at the balanced stakes. Balanced stakes when the id is
        /// unknown.</summary>
        public static double[] GetStakes(int[] idBets, double[] odds, int versionForced, double totalStake,
            int idOutgoForced, IDictionary<int, Bet> bets, IDictionary<int, Group> groups)
        {
            List<Outcome> outcomes = Outcomes(idBets, bets, groups);
            double[][] inc = Incomes(outcomes, odds);
            double z;
            double[] x = Balanced(inc, out z);
            int f = outcomes.FindIndex(o => o.Id == idOutgoForced);
            if (f >= 0)
                x = Forced(inc, f, Math.Min(1, z)) ?? x;
            return x.Select(v => v * totalStake).ToArray();
        }

        /// <summary>The bets of the group's sport that win or are refunded on the typed result
        /// ("2-1", or "1-0 | 2-1" half time | full time), as "idBet;KK;KU" entries; a bet counts
        /// only when the typed scores decide it. {"implausible"} when no result of the sport
        /// (results: {H, A, HH, HA} each) fits the text.</summary>
        public static string[] GetRegularTemplate(int idBetGroup, string result, IList<int[]> results,
            IDictionary<int, Bet> bets, IDictionary<int, Group> groups)
        {
            Group g = groups[idBetGroup];
            string[] parts = (result ?? "").Split('|');
            int[] typed = new int[4];
            for (int i = 0; i < parts.Length && i < 2; i++)
            {
                string[] ha = parts[i].Split('-');
                if (ha.Length != 2 || !int.TryParse(ha[0].Trim(), out typed[2 * i]) || !int.TryParse(ha[1].Trim(), out typed[2 * i + 1]))
                    return new string[] { "implausible" };
            }
            List<int> fits = new List<int>();
            for (int r = 0; r < results.Count; r++)
            {
                int[] res = results[r];
                if (parts.Length == 1 && res[0] == typed[0] && res[1] == typed[1]) fits.Add(r);
                // half time first, then full time
                if (parts.Length == 2 && res[2] == typed[0] && res[3] == typed[1] && res[0] == typed[2] && res[1] == typed[3]) fits.Add(r);
            }
            if (fits.Count == 0) return new string[] { "implausible" };

            List<string> reply = new List<string>();
            foreach (Bet b in bets.Values.Where(b => groups[b.IdBetGroup].IdEventType == g.IdEventType).OrderBy(b => b.Id))
            {
                int r0 = fits[0];
                if (fits.Any(r => b.KK[r] != b.KK[r0] || b.KU[r] != b.KU[r0])) continue;
                if (b.KK[r0] > 0 || b.KU[r0] > 0) reply.Add(b.Id + ";" + Num(b.KK[r0]) + ";" + Num(b.KU[r0]));
            }
            return reply.ToArray();
        }

        #endregion
    }
}
