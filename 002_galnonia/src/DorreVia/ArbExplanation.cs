/*
 * Holds the rows of one explanation in four collections that callers read directly: determinism
 * rows, outgo rows and two kinds of matrix rows. Each Add method builds a row from its arguments.
 * Determinism rows are kept ordered by OrderIndex. The other three collections keep the order of
 * the calls. The row classes keep their values in private fields behind read-only properties.
 */
using System.Collections.ObjectModel;

namespace DorreVia
{
    internal class ArbExplanation
    {
        internal Collection<DeterminismRow> DeterminismRows = new Collection<DeterminismRow>();
        internal Collection<OutgoRow> OutgoRows = new Collection<OutgoRow>();
        internal Collection<OutgoMatrixRow> OutgoMatrixRows = new Collection<OutgoMatrixRow>();
        internal Collection<DeterminismMatrixRow> DeterminismMatrixRows = new Collection<DeterminismMatrixRow>();


        internal ArbExplanation()
        {
        }

        internal void AddDeterminismRow(int Version, int OrderIndex, BetGroup BG)
        {
            DeterminismRow DR = new DeterminismRow(Version, OrderIndex, BG);

            //insert insorted by orderindex
            bool isInserted = false;

            // The new row goes before the first row with a larger OrderIndex, so the list stays
            // ascending. A tie goes after the equal rows already there: inserting 3 into 1, 3, 3,
            // 5 places it between the second 3 and the 5. Version plays no part in the order.
            for (int i = 0; i < DeterminismRows.Count; i++)
            {
                if (DeterminismRows[i].OrderIndex > OrderIndex)
                {
                    DeterminismRows.Insert(i, DR);
                    isInserted = true;
                    break;
                }
            }
            // No larger OrderIndex was found, which includes an empty list, so the row goes at the
            // end.
            if (!isInserted)
                DeterminismRows.Add(DR);

        }

        internal void AddOutgoRow(int Version, int IdOutgo)
        {
            OutgoRows.Add(new OutgoRow(Version, IdOutgo));
        }

        internal void AddOutgoMatrixRow(int Version, int IdOutgo, Bet B, double KK, double KU)
        {
            OutgoMatrixRows.Add(new OutgoMatrixRow(Version, IdOutgo, B, KK, KU));
        }

        internal void AddDeterminismMatrixRow(int Version, int IdOutgo, BetGroup BG, Bet B,
            double ValueFrom, double ValueTo)
        {

            DeterminismMatrixRows.Add(new DeterminismMatrixRow(Version, IdOutgo, BG, B, ValueFrom, ValueTo));
        }
    }

    /// <summary>
    /// Version and OrderIndex are fixed at construction, while BetGroup is a public field that can
    /// be reassigned later.
    /// </summary>
    internal class DeterminismRow
    {
        int intVersion;
        int intOrderIndex;

        internal BetGroup BetGroup;

        /// <summary>
        /// Being private, this constructor leaves the three-argument constructor as the only way to
        /// build a row from outside the class.
        /// </summary>
        DeterminismRow()
        {
        }

        internal DeterminismRow(int Version, int OrderIndex, BetGroup BG)
        {
            this.intVersion = Version;
            this.intOrderIndex = OrderIndex;
            this.BetGroup = BG;
        }

        internal int Version
        {
            get { return this.intVersion; }
        }

        internal int OrderIndex
        {
            get { return this.intOrderIndex; }
        }
    }

    /// <summary>
    /// Pairs a version with an outgo id. Both values are set once and exposed read-only.
    /// </summary>
    internal class OutgoRow
    {
        int intVersion;
        int intIdOutgo;

        OutgoRow()
        {
        }

        internal OutgoRow(int Version, int IdOutgo)
        {
            this.intVersion = Version;
            this.intIdOutgo = IdOutgo;
        }

        internal int Version
        {
            get { return this.intVersion; }
        }

        internal int IdOutgo
        {
            get { return this.intIdOutgo; }
        }
    }
}
