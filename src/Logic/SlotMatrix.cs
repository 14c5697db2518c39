using Aztec.Objects;
using RENNONEX.Core.RNG;

namespace Aztec.Logic
{
    /// <summary>
    /// The outcome of a spin, indexed [reel 0..9, row 0..11]. The main board's reels show rows
    /// 0..3, the second board's rows 0..11.
    /// </summary>
    public class SlotMatrix
    {
        private SlotSymbol[,] values = new SlotSymbol[10, 12];

        private bool mystery;

        /// <summary>
        /// True once PrepareMystery replaced a shown Mystery symbol since the last Prepare.
        /// </summary>
        public bool Mystery
        {
            get { return mystery; }
        }

        public int ScatterCount
        {
            get { return ScatterCountToLine(values.GetUpperBound(0)); }
        }

        /// <summary>
        /// A random stop on each reel's strip; the rows read on from the stop, around the strip.
        /// </summary>
        public void Generate(PARS pars, bool feature)
        {
            int[][] strips = feature ? pars.FeatureStrips : pars.Strips;
            for (int reel = 0; reel < pars.Reels; reel++)
            {
                int stop = CasinoRNG.GetNumber(0, strips[reel].Length - 1);
                for (int row = 0; row < pars.Rows; row++)
                {
                    values[reel, row] = (SlotSymbol)strips[reel][(stop + row) % strips[reel].Length];
                }
            }
        }

        /// <summary>
        /// Starts a new evaluation; with wildTransfer, second-board reel 5 + i turns all Wild
        /// where main reel i shows a Wild.
        /// </summary>
        public void Prepare(bool wildTransfer)
        {
            mystery = false;
            if (wildTransfer)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (WildTransfer(i))
                    {
                        SwitchWild(5 + i);
                    }
                }
            }
        }

        public void CopyTo(SlotMatrix matrix)
        {
            matrix.values = (SlotSymbol[,])values.Clone();
            matrix.mystery = mystery;
        }

        public void PrepareMystery(SlotSymbol symbol)
        {
            for (int reel = 0; reel < 10; reel++)
            {
                for (int row = 0; row < ReelInfo.Rows(reel + 1); row++)
                {
                    if (values[reel, row] == SlotSymbol.Mystery)
                    {
                        values[reel, row] = symbol;
                        mystery = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when main reel reel % 5 shows a Wild, for a main reel and its second-board partner.
        /// </summary>
        public bool WildTransfer(int reel)
        {
            for (int row = 0; row < ReelInfo.Rows(1); row++)
            {
                if (values[reel % 5, row] == SlotSymbol.Wild)
                {
                    return true;
                }
            }
            return false;
        }

        public void SwitchWild(int reel)
        {
            for (int row = 0; row < 12; row++)
            {
                values[reel, row] = SlotSymbol.Wild;
            }
        }

        /// <summary>
        /// The scatters shown on reels 0 up to and including reel.
        /// </summary>
        public int ScatterCountToLine(int reel)
        {
            int count = 0;
            for (int i = 0; i <= reel; i++)
            {
                for (int row = 0; row < ReelInfo.Rows(i + 1); row++)
                {
                    if (values[i, row] == SlotSymbol.Scatter)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public SlotSymbol GetValues(int reel, int row)
        {
            return values[reel, row];
        }
    }
}
