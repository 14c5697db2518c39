using Microsoft.Xna.Framework;

namespace Aztec.Objects
{
    /// <summary>
    /// Reel geometry by 1-based reel number: reels 1-5 form the main board, reels 6-10 the smaller
    /// second board.
    /// </summary>
    public static class ReelInfo
    {
        public const int SymbolSize = 180;

        /// <summary>
        /// The most rows a reel shows.
        /// </summary>
        public const int ReelCount = 12;

        public static readonly Vector2 ReelOffset = Vector2.Zero;

        public static float Scale(int reel)
        {
            return reel > 5 ? 0.45f : 1f;
        }

        public static int ScaledWidth(int reel)
        {
            return (int)(SymbolSize * Scale(reel));
        }

        public static int ScaledHeight(int reel)
        {
            return (int)(SymbolSize * Scale(reel));
        }

        public static int Rows(int reel)
        {
            return reel > 5 ? 12 : 4;
        }
    }
}
