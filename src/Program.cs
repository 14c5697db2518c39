/*
 * Entry point: runs the game loop and disposes the game once Run returns.
 */
using System;

namespace Aztec
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            using (AztecGame game = new AztecGame())
            {
                game.Run();
            }
        }
    }
}
