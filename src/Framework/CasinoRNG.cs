using System.Security.Cryptography;

namespace RENNONEX.Core.RNG
{
    /// <summary>
    /// Random numbers for outcomes, from the cryptographic generator; bounds are inclusive.
    /// </summary>
    public static class CasinoRNG
    {
        public static int GetNumber(int min, int max)
        {
            return RandomNumberGenerator.GetInt32(min, max + 1);
        }

        public static int GetNumberRange(int min, int max)
        {
            return GetNumber(min, max);
        }
    }
}
