/*
 * Tests reel behaviour. The first two tests run through the game: a normal spin stops the reels in
 * order, and a second tap stops them all within a frame; both must end on the stop matrix. The
 * third builds a SlotMatrix from its own PARS without the game and checks the results its methods
 * report for Wild, Scatter and Mystery symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aztec.Logic;
using Aztec.Reels;
using Xunit;
using static Aztec.Tests.GameRun;
using S = Aztec.Logic.SlotSymbol;

namespace Aztec.Tests
{
    public class ReelTests
    {
        /// <summary>
        /// Strips for the ten reels meant to give no win, so a spin ends without a win showing.
        /// </summary>
        private static readonly S[] NoWin = { S.Nine, S.Ten, S.Nine, S.Ten, S.Nine, S.Jack, S.Queen, S.Jack, S.Queen, S.Jack };

        [Fact]
        public void SpinStopsTheReelsOneAfterAnotherOnTheStopMatrix()
        {
            List<int> stops = new List<int>();
            int finished = 0;
            Play(Script);
            // Every reel stops once, from reel 0 to reel 9, and the spin finishes once.
            Assert.Equal(Enumerable.Range(0, 10), stops);
            Assert.Equal(1, finished);

            IEnumerable<Func<bool>> Script(AztecGame game)
            {
                Slotmachine slotmachine = game.Screen.Slotmachine;
                SetReels(slotmachine.PARSheet, false, NoWin);
                foreach (SlotLine line in slotmachine.SlotLines)
                {
                    line.OnStop += (sender, e) => stops.Add(slotmachine.SlotLines.IndexOf(line));
                }
                slotmachine.OnFinished += (sender, e) => finished++;
                Tap(game);
                // Waits for the spin to start before waiting for Ready, so an earlier Ready state
                // does not end the wait.
                yield return () => slotmachine.SlotState == SlotMachineState.Spinning;
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
                Assert.True(Shows(slotmachine, slotmachine.StopValues));
                // Reel 9 has rows up to 11, each showing the one-symbol strip.
                Assert.Equal(S.Jack, slotmachine.SlotLines[9].Symbol(11));
            }
        }

        [Fact]
        public void SlamStopStopsAllReelsAtOnce()
        {
            Play(Script);

            static IEnumerable<Func<bool>> Script(AztecGame game)
            {
                Slotmachine slotmachine = game.Screen.Slotmachine;
                SetReels(slotmachine.PARSheet, false, NoWin);
                Tap(game);
                yield return () => slotmachine.SlotState == SlotMachineState.Spinning;
                // The second tap during the spin is the slam stop.
                Tap(game);
                // One frame is enough for every reel to report Stopped.
                yield return NextFrame();
                Assert.All(slotmachine.SlotLines, line => Assert.True(line.Stopped));
                Assert.True(Shows(slotmachine, slotmachine.StopValues));
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
            }
        }

        [Fact]
        public void MatrixRulesForWildTransferScattersAndMystery()
        {
            PARS pars = new PARS();
            pars.Initialize(10, 12);
            // Main reel 1 has a Wild, main reel 2 a Scatter and main reel 3 a Mystery;
            // second-board reel 6 also has a Scatter.
            SetReels(pars, false, S.Nine, S.Wild, S.Scatter, S.Mystery, S.Ten, S.Jack, S.Scatter, S.Jack, S.Jack, S.Jack);
            SlotMatrix matrix = new SlotMatrix();
            matrix.Generate(pars, false);
            matrix.Prepare(false);
            // True for reel 1 and for reel 6, which is 5 + 1; false for reel 7, whose main reel 2
            // shows the Scatter.
            Assert.True(matrix.WildTransfer(1));
            Assert.True(matrix.WildTransfer(6));
            Assert.False(matrix.WildTransfer(7));
            Assert.Equal(0, matrix.ScatterCountToLine(1));
            Assert.Equal(4, matrix.ScatterCountToLine(5));
            Assert.Equal(16, matrix.ScatterCountToLine(6));

            // Preparing for the feature puts the Wild on second-board reel 6, row 11, and leaves
            // reel 7 as it is.
            matrix.Prepare(true);
            Assert.Equal(S.Wild, matrix.GetValues(6, 11));
            Assert.Equal(S.Jack, matrix.GetValues(7, 0));
            Assert.Equal(4, matrix.ScatterCount);

            matrix.PrepareMystery(S.King);
            // A second call with the same symbol is expected to leave the result unchanged.
            matrix.PrepareMystery(S.King);
            Assert.True(matrix.Mystery);
            Assert.Equal(S.King, matrix.GetValues(3, 3));
            // A base-game Prepare clears the Mystery state.
            matrix.Prepare(false);
            Assert.False(matrix.Mystery);
        }
    }
}
