/*
 * Models one bet's payout as a formula: Income is KK × Odds × Stake + KU × Stake, and ToString
 * renders the same formula as text. KK and KU are fixed at construction, while Odds and Stake can
 * be changed afterwards.
 */
using System;

namespace galnonia
{
    internal class BetOutgo
    {
        private double dblKK = 0;
        private double dblKU = 0;

        private double dblOdds = 0;
        private double dblStake = 0;

        private BetOutgo()
        { }

        internal BetOutgo(double KK, double KU, double Odds, double Stake)
        {
            this.dblKK = KK;
            this.dblKU = KU;

            this.dblOdds = Odds;
            this.dblStake = Stake;
        }

        internal double KK
        {
            get { return dblKK; }
        }

        internal double KU
        {
            get { return dblKU; }
        }

        internal double Odds
        {
            get { return dblOdds; }
            set { dblOdds = value; }
        }

        internal double Stake
        {
            get { return dblStake; }
            set { dblStake = value; }
        }

        internal double Income
        {
            // For KK 1, KU 0, odds 2.5 and stake 100 this gives 250; KU adds a multiple of the
            // stake that does not depend on the odds.
            get { return dblKK * dblOdds * dblStake + dblKU * dblStake; }
        }

        public override string ToString()
        {
            string str = "";

            // A zero or NaN stake shows "-" instead of a formula.
            if (this.dblStake != 0 && !Double.IsNaN(this.dblStake))
            {
                if (dblKK > 0)
                {
                    if (dblKK != 1)
                    {
                        // A coefficient of 1 is left out; KK 2, odds 1.5 and stake 10 reads "2 x
                        // 1.5 x 10".
                        str = str + dblKK.ToString("###0.##") + " x ";
                    }

                    str = str + dblOdds.ToString("###,##0.###") + " x " + dblStake.ToString("###,##0.###");
                }

                if (dblKU > 0)
                {
                    // When both terms are present they are joined by " + " and a line break.
                    if (str != "") str += " + \r\n";

                    if (dblKU != 1)
                    {
                        str = str + dblKU.ToString("###0.##") + " x ";
                    }

                    str += dblStake.ToString("###,##0.###");
                }
            }
            else
            {
                str = "-";
            }

            return str;
        }
    }
}
