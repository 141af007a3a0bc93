/*
 * Holds one stake and odds pair against a DorreVia.ArbBetSite, and exposes that site's bet, event,
 * event-group and event-type identifiers and names, the owner's IdBet, the odds row id and the
 * link as read-through properties. Stake, odds and status are stored here and can be changed.
 * Everything else is read from the wrapped object on each access, so it reflects that object's
 * current values.
 */
namespace galnonia.Class
{
    public class BetSiteData
    {
        private DorreVia.ArbBetSite abs;
        private double dblStake;
        private double dblOdds;
        /// <summary>
        /// Starts at -1 in both constructors; no other value is given a meaning in this class.
        /// </summary>
        private int intStatus;

        internal BetSiteData(DorreVia.ArbBetSite abspom, double stake, double odd)
        {
            this.intStatus = -1;
            this.abs = abspom;
            this.dblStake = stake;
            this.dblOdds = odd;
        }

        /// <summary>
        /// Leaves the wrapped site null, so every read-through property would throw a
        /// NullReferenceException; only Odds, Stake and Status are usable on an instance built this
        /// way.
        /// </summary>
        internal BetSiteData()
        {
            this.intStatus = -1;
        }

        internal string Bet_Group_Site
        {
            get
            {
                return this.abs.Bet_Group_Site_Raw;
            }
        }

        internal string Bet_Site
        {
            get
            {
                return this.abs.Bet_Site_Raw;
            }
        }

        internal string Bet_Site_Id
        {
            get
            {
                return this.abs.Bet_Site_Id;
            }
        }

        /// <summary>
        /// Event_Site, EventGroup_Site and EventType_Site are dereferenced directly, so these
        /// getters also need those sub-objects to be set.
        /// </summary>
        internal string Event_Site_Id
        {
            get
            {
                return this.abs.Event_Site.Id;
            }
        }

        internal string Event_Site_Name
        {
            get
            {
                return this.abs.Event_Site.Name;
            }
        }

        internal string EventGroup_Site_Id
        {
            get
            {
                return this.abs.EventGroup_Site.Id;
            }
        }

        internal string EventGroup_Site_Name
        {
            get
            {
                return this.abs.EventGroup_Site.Name;
            }
        }

        internal string EventType_Site_Id
        {
            get
            {
                return this.abs.EventType_Site.Id;
            }
        }

        internal string EventType_Site_Name
        {
            get
            {
                return this.abs.EventType_Site.Name;
            }
        }

        internal int IdBet
        {
            get
            {
                // Comes from the site's Owner rather than from the site itself, so Owner must be
                // set as well.
                return this.abs.Owner.IdBet;
            }
        }

        internal long IdSiteEventOdds
        {
            get
            {
                return this.abs.IdSiteEventOdds;
            }
        }

        internal string Link
        {
            get
            {
                return this.abs.Link;
            }
        }

        internal double Odds
        {
            get
            {
                return this.dblOdds;
            }
            set
            {
                this.dblOdds = value;
            }
        }

        internal int Status
        {
            get
            {
                return this.intStatus;
            }
            set
            {
                this.intStatus = value;
            }
        }

        internal double Stake
        {
            get
            {
                return this.dblStake;
            }
            set
            {
                this.dblStake = value;
            }
        }
    }
}
