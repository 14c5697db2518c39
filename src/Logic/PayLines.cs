using System;
using System.Collections.Generic;
using Aztec.Objects;
using Microsoft.Xna.Framework;

namespace Aztec.Logic
{
    /// <summary>
    /// A line of places (X reel, Y row) and, after rating, the symbol, count and win it pays.
    /// </summary>
    public class PayLine
    {
        public PayLine(int index, Point[] places)
        {
            Index = index;
            Places = places;
        }

        public int Index { get; private set; }

        public Point[] Places { get; private set; }

        public SlotSymbol Symbol { get; set; }

        public int Count { get; set; }

        public int Win { get; set; }

        /// <summary>
        /// Counts the line's places on map: only the paying run when winningOnly, else all.
        /// </summary>
        public void ToAnimationMap(ref int[,] map, bool winningOnly, bool feature)
        {
            int count = winningOnly ? Count : Places.Length;
            for (int i = 0; i < count; i++)
            {
                map[Places[i].X, Places[i].Y]++;
            }
        }
    }

    public class WinLineEventArgs : EventArgs
    {
        public WinLineEventArgs(PayLine line)
        {
            Line = line;
        }

        public PayLine Line { get; private set; }

        public int Win
        {
            get { return Line.Win; }
        }
    }

    /// <summary>
    /// Rates an outcome: ten lines across the main board, one line per row of the second board,
    /// three or more equal symbols from the line's leftmost reel on, Wild standing in for any
    /// symbol but Scatter and Mystery; Scatters pay anywhere from three. Wins are multiples of
    /// the stake, three times as much in the feature.
    /// </summary>
    public class PayLines
    {
        public const int FeatureFactor = 3;

        private static readonly int[][] MainLines =
        {
            new[] { 0, 0, 0, 0, 0 }, new[] { 1, 1, 1, 1, 1 }, new[] { 2, 2, 2, 2, 2 }, new[] { 3, 3, 3, 3, 3 },
            new[] { 0, 1, 2, 1, 0 }, new[] { 3, 2, 1, 2, 3 }, new[] { 1, 2, 3, 2, 1 }, new[] { 2, 1, 0, 1, 2 },
            new[] { 0, 1, 1, 1, 0 }, new[] { 3, 2, 2, 2, 3 }
        };

        /// <summary>
        /// Stakes paid for 3, 4 and 5 of a kind (scatters: 3, 4, 5 and more), by SlotSymbol value.
        /// </summary>
        private static readonly int[][] PayTable =
        {
            new[] { 10, 40, 100 }, new[] { 2, 10, 50 },
            new[] { 1, 2, 5 }, new[] { 1, 2, 5 }, new[] { 1, 3, 6 }, new[] { 1, 3, 6 }, new[] { 2, 4, 8 }, new[] { 2, 4, 8 },
            new[] { 2, 5, 10 }, new[] { 2, 5, 10 }, new[] { 3, 8, 15 }, new[] { 3, 8, 15 }, new[] { 4, 10, 20 }, new[] { 4, 10, 20 },
            new[] { 5, 15, 40 }, new[] { 5, 15, 40 }, new[] { 0, 0, 0 }
        };

        private readonly List<PayLine> lines = new List<PayLine>();

        private readonly List<PayLine> wins = new List<PayLine>();

        private PayLine scatter;

        public PayLines()
        {
            for (int i = 0; i < MainLines.Length; i++)
            {
                Point[] places = new Point[5];
                for (int reel = 0; reel < 5; reel++)
                {
                    places[reel] = new Point(reel, MainLines[i][reel]);
                }
                lines.Add(new PayLine(i, places));
            }
            for (int row = 0; row < 12; row++)
            {
                Point[] places = new Point[5];
                for (int reel = 0; reel < 5; reel++)
                {
                    places[reel] = new Point(5 + reel, row);
                }
                lines.Add(new PayLine(MainLines.Length + row, places));
            }
        }

        public int Einsatz { get; set; }

        public bool Feature { get; set; }

        /// <summary>
        /// The winning lines of the last outcome, the scatter win last.
        /// </summary>
        public List<PayLine> Wins
        {
            get { return wins; }
        }

        public int WinCount
        {
            get { return wins.Count; }
        }

        public bool ScatterWin
        {
            get { return scatter != null; }
        }

        public bool WinAlert
        {
            get { return CalcTotalWin() >= 15 * Einsatz; }
        }

        public bool ColossalWin
        {
            get { return CalcTotalWin() >= 100 * Einsatz; }
        }

        public void CalculateWinning(SlotMatrix matrix)
        {
            int factor = Feature ? FeatureFactor : 1;
            wins.Clear();
            scatter = null;
            foreach (PayLine line in lines)
            {
                line.Symbol = SlotSymbol.Wild;
                line.Count = 0;
                foreach (Point place in line.Places)
                {
                    SlotSymbol symbol = matrix.GetValues(place.X, place.Y);
                    if (symbol == SlotSymbol.Scatter || symbol == SlotSymbol.Mystery)
                    {
                        break;
                    }
                    if (symbol != SlotSymbol.Wild)
                    {
                        if (line.Symbol != SlotSymbol.Wild && line.Symbol != symbol)
                        {
                            break;
                        }
                        line.Symbol = symbol;
                    }
                    line.Count++;
                }
                if (line.Count >= 3)
                {
                    line.Win = PayTable[(int)line.Symbol][line.Count - 3] * Einsatz * factor;
                    wins.Add(line);
                }
            }

            List<Point> scatters = new List<Point>();
            for (int reel = 0; reel < 10; reel++)
            {
                for (int row = 0; row < ReelInfo.Rows(reel + 1); row++)
                {
                    if (matrix.GetValues(reel, row) == SlotSymbol.Scatter)
                    {
                        scatters.Add(new Point(reel, row));
                    }
                }
            }
            if (scatters.Count >= 3)
            {
                scatter = new PayLine(lines.Count, scatters.ToArray());
                scatter.Symbol = SlotSymbol.Scatter;
                scatter.Count = scatters.Count;
                scatter.Win = PayTable[(int)SlotSymbol.Scatter][Math.Min(scatters.Count, 5) - 3] * Einsatz * factor;
                wins.Add(scatter);
            }
        }

        public int CalcTotalWin()
        {
            int total = 0;
            foreach (PayLine line in wins)
            {
                total += line.Win;
            }
            return total;
        }

        /// <summary>
        /// Adds to map how many wins use each place; the scatter places only withScatter.
        /// </summary>
        public void ToAnimationMap(ref int[,] map, bool withScatter)
        {
            foreach (PayLine line in wins)
            {
                if (line != scatter || withScatter)
                {
                    line.ToAnimationMap(ref map, true, Feature);
                }
            }
        }

        /// <summary>
        /// Fills map anew with the places of the wins.
        /// </summary>
        public void ToSlotMap(ref int[,] map, bool feature)
        {
            Array.Clear(map);
            ToAnimationMap(ref map, feature || ScatterWin);
        }
    }
}
