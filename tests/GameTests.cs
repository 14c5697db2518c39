/*
 * Checks the game's first frame: once the machine is Ready, each reel's captured symbols must be a
 * run of consecutive strip entries, wrapping at the strip's end. Because no SetReels call comes
 * before it, the strips are the ones the Driver's reset produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aztec.Logic;
using Aztec.Objects;
using Aztec.Reels;
using Xunit;
using static Aztec.Tests.GameRun;

namespace Aztec.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartsReadyWithEveryReelShowingAWindowOfItsStrip()
        {
            Play(Script);

            static IEnumerable<Func<bool>> Script(AztecGame game)
            {
                Slotmachine slotmachine = game.Screen.Slotmachine;
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
                for (int reel = 0; reel < 10; reel++)
                {
                    int[] strip = slotmachine.PARSheet.Strips[reel];
                    SlotSymbol[] shown = FirstReels[reel];
                    // A stop qualifies if row r equals the entry at stop + r + 1; with a strip of
                    // 20, stop 19 and three rows, the entries are 0, 1 and 2.
                    Assert.Contains(Enumerable.Range(0, strip.Length), stop =>
                        Enumerable.Range(0, ReelInfo.Rows(reel + 1)).All(row => (int)shown[row] == strip[(stop + row + 1) % strip.Length]));
                }
            }
        }
    }
}
