/*
 * Checks rules that need no server: how DeterminismMatrixRow names a cell from a bet group and a
 * range, how BetOutgo works out its income and text, and how ArbExplanation orders its determinism
 * rows. Every test builds BetGroup objects from bang-separated strings and compares exact strings,
 * so the culture set in the constructor decides whether the numbers pass.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using DorreVia;
using galnonia;
using Xunit;

namespace Galnonia.Tests
{
    // The rules the arb-details tab rests on that need no server: how a determinism cell is named,
    // what one bet returns on an outcome, and the order of the determinism columns.
    public class ArbDetailsRulesTests
    {
        /// <summary>
        /// xunit builds a new instance for each test, so every test runs with invariant culture and
        /// writes "2.5" and "2.1 x 50" with a dot on any machine.
        /// </summary>
        public ArbDetailsRulesTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Passes 1 and 1 for the first two arguments and a null bet, so the name can come only
        /// from the group and the from/to range.
        /// </summary>
        private static string Name(BetGroup bg, double from, double to)
        {
            return new DeterminismMatrixRow(1, 1, bg, null, from, to).BetName;
        }

        [Fact]
        public void DeterminismCellsNameRangesOrTheBet()
        {
            // "id!idEventType!name!shortName!min!max!increment!mappingType", as GetStartData sends it
            BetGroup goals = new BetGroup("901!1!Goals!G!0!20!1!0");
            // Against the group's range 0 to 20: equal ends give the number itself, a range
            // starting at 0 gives "≤2", one ending at 20 gives "≥4", the whole range gives "any",
            // and an inner range gives "1 to 3".
            Assert.Equal("2.5", Name(goals, 2.50, 2.50));
            Assert.Equal("\u22642", Name(goals, 0, 2));
            Assert.Equal("\u22654", Name(goals, 4, 20));
            Assert.Equal("any", Name(goals, 0, 20));
            Assert.Equal("1 to 3", Name(goals, 1, 3));

            BetGroup result = new BetGroup("902!1!Match result!1X2!0!0!0!1");
            Bet draw = new Bet(9021, "X", 0, 0, result);
            // With a bet given, the cell takes the bet's own name ("X") and not a range.
            Assert.Equal("X", new DeterminismMatrixRow(1, 2, result, draw, 0, 0).BetName);
        }

        [Fact]
        public void BetOutgoIncomeAndText()
        {
            BetOutgo win = new BetOutgo(1, 0, 2.1, 50);
            // 1 × 2.1 × 50 = 105, compared to 9 decimal places so floating-point error does not
            // fail it.
            Assert.Equal(105, win.Income, 9);
            Assert.Equal("2.1 x 50", win.ToString());

            // an Asian half win: half the stake at the odds, half paid back
            BetOutgo half = new BetOutgo(0.5, 0.5, 2.02, 40);
            // The first fraction is paid at the odds and the second is returned: 0.5 × 2.02 × 40 +
            // 0.5 × 40 = 40.4 + 20 = 60.4.
            Assert.Equal(0.5 * 2.02 * 40 + 0.5 * 40, half.Income, 9);
            Assert.Equal("0.5 x 2.02 x 40 + \r\n0.5 x 40", half.ToString());

            // With only a returned part, the text is the stake alone; a zero or NaN stake shows
            // "-".
            Assert.Equal("40", new BetOutgo(0, 1, 1.9, 40).ToString());
            Assert.Equal("-", new BetOutgo(1, 0, 1.9, 0).ToString());
            Assert.Equal("-", new BetOutgo(1, 0, 1.9, double.NaN).ToString());
        }

        [Fact]
        public void DeterminismRowsKeepOrderIndexAndArrivalOnTies()
        {
            ArbExplanation ae = new ArbExplanation();
            BetGroup a = new BetGroup("911!1!A!A!0!0!0!1");
            BetGroup b = new BetGroup("912!1!B!B!0!0!0!1");
            BetGroup c = new BetGroup("913!1!C!C!0!0!0!1");
            BetGroup d = new BetGroup("914!1!D!D!0!0!0!1");
            ae.AddDeterminismRow(1, 3, a);
            ae.AddDeterminismRow(1, 1, b);
            ae.AddDeterminismRow(1, 3, c);
            ae.AddDeterminismRow(1, 2, d);
            // The rows must be ordered by the second argument (1, 2, 3), and the two rows with 3
            // must keep the order they were added in (A before C), so the ordering has to be
            // stable.
            Assert.Equal(new[] { "B", "D", "A", "C" }, ae.DeterminismRows.Select(r => r.BetGroup.Name).ToArray());
        }
    }
}
