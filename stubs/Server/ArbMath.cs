// Stand-in for the real server's arb-details computations (GetArbData, GetStakes,
// GetRegularTemplate): outcomes, returns, stakes and profits worked out from the odds and from
// which results each bet wins or refunds. The stand-in server (Program) builds the plain inputs
// from its data file and calls these methods; the reply formats are in stubs/README.md.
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

        /// <summary>A bet group as GetStartData sends it. Increment &gt; 0: value type, its results
        /// are MinValue, MinValue + Increment, ... MaxValue. Otherwise its results are its bets.</summary>
        public class Group
        {
            public int Id;
            public double MinValue, MaxValue, Increment;
            public int MappingType;
            public int[] BetIds;
        }

        /// <summary>The bet returns KK x odds x stake + KU x stake when group IdBetGroup's result is
        /// in [ValueFrom, ValueTo] (value type) or is bet IdBet (other groups).</summary>
        public class Rule
        {
            public int IdBetGroup;
            public int IdBet;
            public double ValueFrom, ValueTo;
            public double KK, KU;
        }

        /// <summary>Rules null or empty: the bet is one result of its own group and wins (1/0) when
        /// it happens. Pattern: "2-1" or "*" (correct score), "X/1" (half time / full time); null
        /// takes the name.</summary>
        public class Bet
        {
            public int Id;
            public int IdBetGroup;
            public string Name;
            public string Pattern;
            public Rule[] Rules;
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

        /// <summary>One outcome: a cell per determining group (a bet, or a value range) and the
        /// (KK, KU) of each bet of the arb.</summary>
        class Outcome
        {
            internal int Id;
            internal int[] CellBet;
            internal double[] From, To;
            internal double[][] Returns;
        }

        static bool IsValueType(Group g) { return g.Increment > 0; }

        static bool IsRegular(Group g) { return g.MappingType == CorrectScore || g.MappingType == DrawHalfTime; }

        /// <summary>The groups whose results decide the bets: correct-score and half-time/full-time
        /// groups first, then by id.</summary>
        static List<Group> DeterminingGroups(int[] idBets, IDictionary<int, Bet> bets, IDictionary<int, Group> groups)
        {
            List<int> ids = new List<int>();
            foreach (int idBet in idBets)
            {
                Bet b = bets[idBet];
                if (b.Rules == null || b.Rules.Length == 0)
                {
                    if (!ids.Contains(b.IdBetGroup)) ids.Add(b.IdBetGroup);
                }
                else
                {
                    foreach (Rule r in b.Rules)
                        if (!ids.Contains(r.IdBetGroup)) ids.Add(r.IdBetGroup);
                }
            }
            return ids.Select(id => groups[id]).OrderBy(g => IsRegular(g) ? 0 : 1).ThenBy(g => g.Id).ToList();
        }

        /// <summary>The group's results: its values (value type) or its bets' ids.</summary>
        static double[] Results(Group g, IDictionary<int, Bet> bets)
        {
            if (IsValueType(g))
            {
                int n = (int)Math.Round((g.MaxValue - g.MinValue) / g.Increment);
                double[] v = new double[n + 1];
                for (int i = 0; i <= n; i++) v[i] = g.MinValue + i * g.Increment;
                v[n] = g.MaxValue;
                return v;
            }
            IEnumerable<int> ids = g.BetIds ?? bets.Values.Where(b => b.IdBetGroup == g.Id).Select(b => b.Id);
            return ids.Select(id => (double)id).ToArray();
        }

        /// <summary>What bet b returns when each determining group has the given result.</summary>
        static double[] Return(Bet b, List<Group> det, double[] result)
        {
            if (b.Rules == null || b.Rules.Length == 0)
            {
                int i = det.FindIndex(g => g.Id == b.IdBetGroup);
                return new double[] { (int)result[i] == b.Id ? 1 : 0, 0 };
            }
            foreach (Rule r in b.Rules)
            {
                int i = det.FindIndex(g => g.Id == r.IdBetGroup);
                if (i < 0) continue;
                bool hit = IsValueType(det[i])
                    ? result[i] >= r.ValueFrom - Eps && result[i] <= r.ValueTo + Eps
                    : (int)result[i] == r.IdBet;
                if (hit) return new double[] { r.KK, r.KU };
            }
            return new double[] { 0, 0 };
        }

        /// <summary>Every combination of the determining groups' results, the first group
        /// outermost; neighbouring values of the last group (value type) with the same returns and
        /// the same other cells make one outcome with a range. Ids 1, 2, ... in that order.</summary>
        static List<Outcome> Outcomes(int[] idBets, List<Group> det, IDictionary<int, Bet> bets)
        {
            double[][] res = det.Select(g => Results(g, bets)).ToArray();
            List<Outcome> list = new List<Outcome>();
            int k = det.Count;
            int[] idx = new int[k];
            while (true)
            {
                double[] result = new double[k];
                for (int i = 0; i < k; i++) result[i] = res[i][idx[i]];
                double[][] ret = idBets.Select(id => Return(bets[id], det, result)).ToArray();

                Outcome last = list.Count > 0 ? list[list.Count - 1] : null;
                bool merge = last != null && IsValueType(det[k - 1]) && idx[k - 1] > 0;
                for (int i = 0; merge && i < k - 1; i++)
                    merge = last.From[i] == result[i];
                for (int j = 0; merge && j < ret.Length; j++)
                    merge = last.Returns[j][0] == ret[j][0] && last.Returns[j][1] == ret[j][1];

                if (merge)
                {
                    last.To[k - 1] = result[k - 1];
                }
                else
                {
                    Outcome o = new Outcome();
                    o.Id = list.Count + 1;
                    o.CellBet = new int[k];
                    o.From = new double[k];
                    o.To = new double[k];
                    for (int i = 0; i < k; i++)
                    {
                        o.From[i] = o.To[i] = result[i];
                        o.CellBet[i] = IsValueType(det[i]) ? 0 : (int)result[i];
                    }
                    o.Returns = ret;
                    list.Add(o);
                }

                int d = k - 1;
                while (d >= 0 && ++idx[d] == res[d].Length) idx[d--] = 0;
                if (d < 0) break;
            }
            return list;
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
            List<Outcome> outcomes = Outcomes(idBets, DeterminingGroups(idBets, bets, groups), bets);
            double[][] inc = Incomes(outcomes, odds);
            double z;
            double[] x = Balanced(inc, out z);
            double[] income = inc.Select(row => row.Select((v, j) => v * x[j]).Sum()).ToArray();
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

            List<Group> det = DeterminingGroups(idBets, bets, groups);
            List<Outcome> outcomes = Outcomes(idBets, det, bets);
            bool explained = !det.Any(IsRegular);

            List<string>[] s = new List<string>[7];
            for (int i = 0; i < 7; i++) s[i] = new List<string>();

            // 0 determinism rows "Version!IdBetGroup!OrderIndex"
            for (int i = 0; i < det.Count; i++)
                s[0].Add("1!" + det[i].Id + "!" + (i + 1));
            if (explained)
            {
                foreach (Outcome o in outcomes)
                {
                    // 1 determinism matrix "Version!IdOutgo!IdBetGroup!IdBet!ValueFrom!ValueTo"
                    for (int i = 0; i < det.Count; i++)
                        s[1].Add("1!" + o.Id + "!" + det[i].Id + "!" + o.CellBet[i] + "!"
                            + (o.CellBet[i] == 0 ? Num(o.From[i]) + "!" + Num(o.To[i]) : "0!0"));
                    // 2 outgo "Version!IdOutgo"
                    s[2].Add("1!" + o.Id);
                    // 3 outgo matrix "Version!IdOutgo!IdBet!KK!KU", bets that return something
                    for (int j = 0; j < idBets.Length; j++)
                        if (o.Returns[j][0] > 0 || o.Returns[j][1] > 0)
                            s[3].Add("1!" + o.Id + "!" + idBets[j] + "!" + Num(o.Returns[j][0]) + "!" + Num(o.Returns[j][1]));
                }
            }

            foreach (Arb ar in found)
            {
                // legs in the order of betSignature, so every arb has the same columns
                Leg[] legs = idBets.Select(id => ar.Legs.First(l => l.IdBet == id)).ToArray();
                double[] odds = legs.Select(l => l.Odds).ToArray();
                double[][] inc = Incomes(outcomes, odds);
                double z;
                double[] x = Balanced(inc, out z);
                double[] income = inc.Select(row => row.Select((v, j) => v * x[j]).Sum()).ToArray();

                // 4 arbs "IdArb!IdParentArb!Signature!MinProfit!MaxProfit"
                s[4].Add(ar.IdArb + "!" + ar.IdParentArb + "!" + Signature(idEvent, legs) + "!"
                    + Num(Math.Round((income.Min() - 1) * 100, 2)) + "!" + Num(Math.Round((income.Max() - 1) * 100, 2)));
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

            // header: number of versions, then each section's row count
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
            List<Outcome> outcomes = Outcomes(idBets, DeterminingGroups(idBets, bets, groups), bets);
            double[][] inc = Incomes(outcomes, odds);
            double z;
            double[] x = Balanced(inc, out z);
            int f = outcomes.FindIndex(o => o.Id == idOutgoForced);
            if (f >= 0)
                x = Forced(inc, f, Math.Min(1, z) - 1e-9) ?? x;
            return x.Select(v => v * totalStake).ToArray();
        }

        /// <summary>The bets that win or refund when the group's result is the typed one, as
        /// "idBet;KK;KU" entries; {"implausible"} for a result that can't be.</summary>
        public static string[] GetRegularTemplate(int idBetGroup, string result, IDictionary<int, Bet> bets,
            IDictionary<int, Group> groups)
        {
            Group g = groups[idBetGroup];
            int limit = g.MaxValue > 0 ? (int)g.MaxValue : 15;
            string[] parts = (result ?? "").Split('|');
            int[][] scores = new int[parts.Length][];
            for (int i = 0; i < parts.Length; i++)
            {
                string[] ha = parts[i].Split('-');
                int h, a;
                if (ha.Length != 2 || !int.TryParse(ha[0].Trim(), out h) || !int.TryParse(ha[1].Trim(), out a)
                    || h < 0 || a < 0 || h > limit || a > limit)
                    return new string[] { "implausible" };
                scores[i] = new int[] { h, a };
            }
            string wanted;
            if (g.MappingType == DrawHalfTime)
            {
                if (scores.Length != 2 || scores[0][0] > scores[1][0] || scores[0][1] > scores[1][1])
                    return new string[] { "implausible" };
                wanted = Sign(scores[0]) + "/" + Sign(scores[1]);
            }
            else
            {
                if (scores.Length != 1) return new string[] { "implausible" };
                wanted = scores[0][0] + "-" + scores[0][1];
            }

            // the group's bet that is this result, else its "*" bet
            List<Bet> own = (g.BetIds != null ? g.BetIds.Select(id => bets[id]) : bets.Values.Where(b => b.IdBetGroup == g.Id)).ToList();
            Bet hit = own.FirstOrDefault(b => Norm(b) == wanted) ?? own.FirstOrDefault(b => Norm(b) == "*");
            int idResult = hit == null ? 0 : hit.Id;

            List<string> reply = new List<string>();
            List<Group> det = new List<Group> { g };
            foreach (Bet b in bets.Values.OrderBy(b => b.Id))
            {
                bool decided = (b.Rules == null || b.Rules.Length == 0) ? b.IdBetGroup == g.Id : b.Rules.Any(r => r.IdBetGroup == g.Id);
                if (!decided) continue;
                double[] ret = Return(b, det, new double[] { idResult });
                if (ret[0] > 0 || ret[1] > 0) reply.Add(b.Id + ";" + Num(ret[0]) + ";" + Num(ret[1]));
            }
            return reply.ToArray();
        }

        static string Sign(int[] score)
        {
            return score[0] > score[1] ? "1" : score[0] == score[1] ? "X" : "2";
        }

        static string Norm(Bet b)
        {
            return (b.Pattern ?? b.Name ?? "").Replace(" ", "").Replace(':', '-').ToUpperInvariant();
        }

        #endregion
    }
}
