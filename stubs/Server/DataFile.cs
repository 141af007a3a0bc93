// Stand-in for the real server's database: the data file (stubs/Server/data.xml) read into memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Stubs.Server
{
    public struct GameResult
    {
        public int H, A, HH, HA;
    }

    public class DataEventType
    {
        public int Id, IdDisplay, MaxScore;
        public string Name, NameDisplay, Icon, Color;
        public bool HalfTime;
        public List<GameResult> Results = new List<GameResult>();

        public int ResultIndex(GameResult r)
        {
            return Results.IndexOf(r);
        }
    }

    public class DataSite
    {
        public int Id;
        public string Name, Link, Icon, Color;
    }

    public class DataBetGroup
    {
        public int Id, IdEventType, MappingType;
        public string Name, ShortName;
        public double Min, Max, Increment;
        public DataEventType EventType;
    }

    public class DataBet
    {
        public int Id, IdBetGroup;
        public string Name, Win, Refund;
        public double ValueFrom, ValueTo;
        public DataBetGroup BetGroup;
        /// <summary>Per index of BetGroup.EventType.Results: 1 when the bet wins (KK) or is refunded (KU).</summary>
        public double[] KK, KU;
    }

    public class DataEvent
    {
        public long Id;
        public int IdEventType;
        public DataEventType EventType;
        public string Name, Path;
        public DateTime Starts;
    }

    public class DataArbBet
    {
        public int IdBet;
        public DataBet Bet;
        public double Odds;
        public int[] Sites;
    }

    public class DataArb
    {
        public long Id, IdParent, IdEvent;
        public int Version;
        public DataEvent Event;
        public List<DataArbBet> Bets = new List<DataArbBet>();
        public string BetSignature;
        public double MinProfit, MaxProfit;

        /// <summary>The arb as ArbMath takes it (a quote per site).</summary>
        public StandIn.ArbMath.Arb MathArb;
    }

    public class DataFilter
    {
        public string Name, Forbidden, MustHave;
        public bool IsDefault;
        public int StartOffset, MaxBets;
        public double MinProfit, MaxProfit;
    }

    public class DataMessage
    {
        public int Id, Type;
        public string Icon, Text;
    }

    public class DataUser
    {
        public string Name, Password, EMail;
        public bool Activated;
        public List<DataFilter> Filters = new List<DataFilter>();
        public List<DataMessage> Messages = new List<DataMessage>();
    }

    public class DataFile
    {
        public long ArbSessionId;
        public List<DataUser> Users = new List<DataUser>();
        public List<DataEventType> EventTypes = new List<DataEventType>();
        public List<DataSite> Sites = new List<DataSite>();
        public List<DataBetGroup> BetGroups = new List<DataBetGroup>();
        public List<DataBet> Bets = new List<DataBet>();
        public List<DataEvent> Events = new List<DataEvent>();
        public List<DataArb> Arbs = new List<DataArb>();
        /// <summary>Bets and bet groups as ArbMath takes them.</summary>
        public Dictionary<int, StandIn.ArbMath.Bet> MathBets = new Dictionary<int, StandIn.ArbMath.Bet>();
        public Dictionary<int, StandIn.ArbMath.Group> MathGroups = new Dictionary<int, StandIn.ArbMath.Group>();

        private static long lastSessionId;
        internal static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public DataEventType EventType(int id) { return EventTypes.FirstOrDefault(x => x.Id == id); }
        public DataSite Site(int id) { return Sites.FirstOrDefault(x => x.Id == id); }
        public DataBetGroup BetGroup(int id) { return BetGroups.FirstOrDefault(x => x.Id == id); }
        public DataBet Bet(int id) { return Bets.FirstOrDefault(x => x.Id == id); }
        public DataEvent Event(long id) { return Events.FirstOrDefault(x => x.Id == id); }
        public DataArb Arb(long id) { return Arbs.FirstOrDefault(x => x.Id == id); }
        public DataUser User(string name) { return Users.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)); }

        public List<DataArb> ArbsOf(long idEvent, string betSignature)
        {
            return Arbs.Where(x => x.IdEvent == idEvent && x.BetSignature == betSignature).ToList();
        }

        public static long IdSiteEventOdds(long idEvent, int idBet, int idSite)
        {
            return idEvent * 100000 + idBet * 100 + idSite;
        }

        /// <summary>What the bookmaker's page shows for this event and bet (ArbBetSite's site data).</summary>
        private StandIn.ArbMath.Quote Quote(DataEvent e, DataBet b, int idSite)
        {
            DataSite site = Site(idSite);
            return new StandIn.ArbMath.Quote
            {
                IdSite = idSite, IdSiteEventOdds = IdSiteEventOdds(e.Id, b.Id, idSite),
                Link = (site == null ? "" : site.Link) + "event/" + e.Id, BetSiteRaw = b.Name, BetGroupSiteRaw = b.BetGroup.Name,
                EventSiteId = e.Id.ToString(Inv), EventSiteName = e.Name, EventTypeSiteId = e.IdEventType.ToString(Inv), EventTypeSiteName = e.EventType.Name,
                EventGroupSiteId = e.Path, EventGroupSiteName = e.Path, BetSiteId = b.Id.ToString(Inv)
            };
        }

        private static string S(XElement e, string name, string def = "")
        {
            XAttribute a = e.Attribute(name);
            return a == null ? def : a.Value;
        }
        private static int I(XElement e, string name, int def = 0) { return Convert.ToInt32(S(e, name, def.ToString(Inv)), Inv); }
        private static double D(XElement e, string name, double def = 0) { return Convert.ToDouble(S(e, name, def.ToString(Inv)), Inv); }

        public static DataFile Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            DataFile f = new DataFile();
            // A new arb session on every load; ticks keep it different across restarts too.
            lock (typeof(DataFile))
                f.ArbSessionId = lastSessionId = Math.Max(lastSessionId + 1, DateTime.UtcNow.Ticks / 10000);
            DateTime loaded = DateTime.UtcNow;
            loaded = new DateTime(loaded.Year, loaded.Month, loaded.Day, loaded.Hour, 0, 0, DateTimeKind.Utc);

            foreach (XElement u in root.Elements("users").Elements("user"))
            {
                DataUser du = new DataUser { Name = S(u, "name"), Password = S(u, "password"), EMail = S(u, "email"), Activated = S(u, "activated", "true") == "true" };
                foreach (XElement x in u.Elements("filter"))
                    du.Filters.Add(new DataFilter { Name = S(x, "name"), IsDefault = S(x, "default") == "true", Forbidden = S(x, "forbidden"), MustHave = S(x, "mustHave"), StartOffset = I(x, "startOffset", -1), MaxBets = I(x, "maxBets"), MinProfit = D(x, "minProfit"), MaxProfit = D(x, "maxProfit") });
                foreach (XElement x in u.Elements("message"))
                    du.Messages.Add(new DataMessage { Id = I(x, "id"), Icon = S(x, "icon", "Information"), Type = I(x, "type", -1), Text = x.Value.Trim() });
                f.Users.Add(du);
            }
            foreach (XElement x in root.Elements("eventTypes").Elements("eventType"))
            {
                DataEventType et = new DataEventType { Id = I(x, "id"), IdDisplay = I(x, "display"), Name = S(x, "name"), NameDisplay = S(x, "nameDisplay"), Icon = S(x, "icon"), Color = S(x, "color", "#808080"), MaxScore = I(x, "maxScore"), HalfTime = S(x, "halfTime") == "true" };
                string results = S(x, "results");
                if (results != "")
                {
                    foreach (string r in results.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] ha = r.Split(':');
                        et.Results.Add(new GameResult { H = int.Parse(ha[0], Inv), A = int.Parse(ha[1], Inv) });
                    }
                }
                else
                {
                    for (int h = 0; h <= et.MaxScore; h++)
                        for (int a = 0; a <= et.MaxScore; a++)
                            for (int hh = 0; hh <= (et.HalfTime ? h : 0); hh++)
                                for (int ha = 0; ha <= (et.HalfTime ? a : 0); ha++)
                                    et.Results.Add(new GameResult { H = h, A = a, HH = hh, HA = ha });
                }
                f.EventTypes.Add(et);
            }
            foreach (XElement x in root.Elements("sites").Elements("site"))
                f.Sites.Add(new DataSite { Id = I(x, "id"), Name = S(x, "name"), Link = S(x, "link"), Icon = S(x, "icon"), Color = S(x, "color", "#808080") });
            foreach (XElement x in root.Elements("betGroups").Elements("betGroup"))
            {
                DataBetGroup bg = new DataBetGroup { Id = I(x, "id"), IdEventType = I(x, "eventType"), Name = S(x, "name"), ShortName = S(x, "short"), Min = D(x, "min"), Max = D(x, "max"), Increment = D(x, "increment"), MappingType = I(x, "mapping", 1) };
                bg.EventType = f.EventType(bg.IdEventType);
                f.BetGroups.Add(bg);
            }
            foreach (XElement x in root.Elements("bets").Elements("bet"))
            {
                DataBet b = new DataBet { Id = I(x, "id"), IdBetGroup = I(x, "group"), Name = S(x, "name"), ValueFrom = D(x, "from"), ValueTo = D(x, "to"), Win = S(x, "win", "false"), Refund = S(x, "refund") };
                b.BetGroup = f.BetGroup(b.IdBetGroup);
                f.Bets.Add(b);
            }
            SettleBets(f);
            foreach (DataBetGroup bg in f.BetGroups)
                f.MathGroups.Add(bg.Id, new StandIn.ArbMath.Group { Id = bg.Id, IdEventType = bg.IdEventType, MinValue = bg.Min, MaxValue = bg.Max, Increment = bg.Increment, MappingType = bg.MappingType });
            foreach (DataBet b in f.Bets.Where(x => x.KK != null))
                f.MathBets.Add(b.Id, new StandIn.ArbMath.Bet { Id = b.Id, IdBetGroup = b.IdBetGroup, ValueFrom = b.ValueFrom, ValueTo = b.ValueTo, KK = b.KK, KU = b.KU });
            foreach (XElement x in root.Elements("events").Elements("event"))
            {
                DataEvent e = new DataEvent { Id = I(x, "id"), IdEventType = I(x, "eventType"), Name = S(x, "name"), Path = S(x, "path") };
                e.EventType = f.EventType(e.IdEventType);
                string starts = S(x, "starts", "+24");
                e.Starts = starts.StartsWith("+")
                    ? loaded.AddHours(double.Parse(starts.Substring(1), Inv))
                    : DateTime.SpecifyKind(DateTime.ParseExact(starts, "yyyy-MM-dd HH:mm:ss", Inv), DateTimeKind.Utc);
                f.Events.Add(e);
            }
            foreach (XElement x in root.Elements("arbs").Elements("arb"))
            {
                DataArb ar = new DataArb { Id = I(x, "id"), IdParent = I(x, "parent"), IdEvent = I(x, "event"), Version = I(x, "version", 1) };
                ar.Event = f.Event(ar.IdEvent);
                foreach (XElement b in x.Elements("bet"))
                {
                    DataArbBet ab = new DataArbBet { IdBet = I(b, "id"), Odds = D(b, "odds") };
                    ab.Bet = f.Bet(ab.IdBet);
                    ab.Sites = S(b, "sites").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim(), Inv)).ToArray();
                    ar.Bets.Add(ab);
                }
                ar.BetSignature = string.Join(",", ar.Bets.Select(b => b.IdBet.ToString(Inv)));
                ar.MathArb = new StandIn.ArbMath.Arb { IdArb = ar.Id, IdParentArb = ar.IdParent, Legs = ar.Bets.Select(b => new StandIn.ArbMath.Leg { IdBet = b.IdBet, Odds = b.Odds, Quotes = b.Sites.Select(id => f.Quote(ar.Event, b.Bet, id)).ToArray() }).ToArray() };
                // Profits at ArbMath's balanced stakes, as the details tab shows them.
                StandIn.ArbMath.Profits(ar.Bets.Select(b => b.IdBet).ToArray(), ar.Bets.Select(b => b.Odds).ToArray(), f.MathBets, f.MathGroups, out ar.MinProfit, out ar.MaxProfit);
                f.Arbs.Add(ar);
            }
            return f;
        }

        /// <summary>
        /// Fills each bet's KK/KU over its event type's results: one table per event type with a
        /// row per result, and the bet's win/refund expressions selected over it.
        /// </summary>
        private static void SettleBets(DataFile f)
        {
            foreach (DataEventType et in f.EventTypes)
            {
                DataTable t = new DataTable();
                foreach (string c in new[] { "H", "A", "HH", "HA", "Ix" })
                    t.Columns.Add(c, typeof(int));
                for (int i = 0; i < et.Results.Count; i++)
                    t.Rows.Add(et.Results[i].H, et.Results[i].A, et.Results[i].HH, et.Results[i].HA, i);
                foreach (DataBet b in f.Bets.Where(x => x.BetGroup != null && x.BetGroup.IdEventType == et.Id))
                {
                    b.KK = Mark(t, b.Win, et.Results.Count);
                    b.KU = Mark(t, b.Refund, et.Results.Count);
                }
            }
        }

        private static double[] Mark(DataTable t, string expression, int count)
        {
            double[] rv = new double[count];
            if (expression != "")
                foreach (DataRow r in t.Select(expression))
                    rv[(int)r["Ix"]] = 1;
            return rv;
        }
    }
}
