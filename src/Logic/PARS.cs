namespace Aztec.Logic
{
    /// <summary>
    /// The reel strips: one per reel for the base game and one per reel for the free games.
    /// Values are SlotSymbol numbers; a Person1 is always followed by its Person2. Scatters
    /// stand on reels 0, 2, 4, 6 and 8.
    /// </summary>
    public class PARS
    {
        private static readonly int[][] BaseData =
        {
            new[] { 3, 4, 4, 11, 6, 6, 9, 9, 2, 2, 8, 1, 5, 2, 2, 11, 7, 14, 15, 8, 0, 6, 8, 16 },
            new[] { 13, 0, 6, 2, 9, 3, 12, 2, 7, 12, 16, 6, 8, 14, 15, 2, 6, 7, 4, 11, 12, 7, 3, 6 },
            new[] { 7, 11, 10, 14, 15, 1, 12, 6, 5, 2, 3, 3, 5, 2, 12, 5, 0, 13, 6, 4, 10, 16, 2, 10 },
            new[] { 9, 5, 12, 16, 3, 2, 9, 10, 11, 0, 11, 7, 6, 5, 2, 14, 15, 2, 3, 5, 3, 5, 4, 11 },
            new[] { 7, 13, 14, 15, 11, 3, 7, 6, 8, 6, 7, 1, 6, 6, 11, 12, 2, 11, 16, 4, 0, 7, 11, 5 },
            new[] { 6, 6, 11, 5, 5, 14, 15, 14, 15, 2, 5, 12, 16, 8, 13, 4, 4, 7, 4, 2, 2, 7, 12, 9, 3, 9, 9, 12, 13, 5, 4, 7, 5, 4, 4, 8, 5, 3, 2, 10 },
            new[] { 6, 8, 13, 5, 2, 3, 13, 7, 2, 11, 5, 3, 14, 15, 7, 11, 14, 15, 13, 1, 2, 10, 5, 9, 4, 2, 6, 11, 9, 4, 4, 7, 7, 11, 5, 16, 3, 11, 3, 2 },
            new[] { 5, 3, 9, 5, 4, 11, 7, 6, 6, 9, 13, 2, 6, 8, 2, 13, 8, 3, 9, 6, 5, 2, 14, 15, 16, 6, 5, 3, 12, 6, 14, 15, 7, 6, 6, 4, 3, 12, 10, 12 },
            new[] { 2, 9, 9, 7, 7, 13, 4, 3, 11, 5, 2, 5, 7, 16, 12, 2, 14, 15, 14, 15, 11, 3, 7, 3, 11, 11, 9, 13, 8, 4, 7, 5, 1, 3, 5, 4, 4, 3, 13, 3 },
            new[] { 6, 4, 14, 15, 8, 3, 3, 13, 12, 8, 12, 11, 2, 7, 6, 2, 14, 15, 2, 16, 10, 4, 6, 8, 5, 11, 5, 2, 9, 12, 4, 2, 10, 7, 2, 6, 4, 4, 7, 2 }
        };

        private static readonly int[][] FeatureData =
        {
            new[] { 4, 4, 9, 6, 0, 14, 15, 5, 9, 2, 6, 13, 13, 7, 13, 1, 16, 3, 3, 3 },
            new[] { 16, 5, 2, 3, 10, 4, 5, 14, 15, 10, 12, 10, 10, 0, 4, 7, 4, 3, 5, 2 },
            new[] { 0, 8, 2, 6, 3, 5, 2, 1, 5, 13, 9, 4, 6, 14, 15, 10, 2, 16, 10, 7 },
            new[] { 0, 6, 8, 6, 7, 2, 13, 8, 9, 8, 6, 3, 2, 6, 7, 7, 16, 7, 14, 15 },
            new[] { 13, 2, 5, 2, 14, 15, 7, 9, 9, 0, 4, 7, 1, 16, 7, 6, 5, 4, 9, 10 }
        };

        public int Reels { get; private set; }

        public int Rows { get; private set; }

        public int[][] Strips;

        public int[][] FeatureStrips;

        /// <summary>
        /// In the free games the main board runs on its feature strips, the second board on its
        /// own.
        /// </summary>
        public void Initialize(int reels, int rows)
        {
            Reels = reels;
            Rows = rows;
            Strips = new int[reels][];
            FeatureStrips = new int[reels][];
            for (int i = 0; i < reels; i++)
            {
                Strips[i] = BaseData[i];
                FeatureStrips[i] = i < 5 ? FeatureData[i] : BaseData[i];
            }
        }
    }
}
