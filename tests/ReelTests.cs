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
        private static readonly S[] NoWin = { S.Nine, S.Ten, S.Nine, S.Ten, S.Nine, S.Jack, S.Queen, S.Jack, S.Queen, S.Jack };

        [Fact]
        public void SpinStopsTheReelsOneAfterAnotherOnTheStopMatrix()
        {
            List<int> stops = new List<int>();
            int finished = 0;
            Play(Script);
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
                yield return () => slotmachine.SlotState == SlotMachineState.Spinning;
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
                Assert.True(Shows(slotmachine, slotmachine.StopValues));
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
                Tap(game);
                yield return NextFrame();
                Assert.All(slotmachine.SlotLines, line => Assert.True(line.Stopped));
                Assert.True(Shows(slotmachine, slotmachine.StopValues));
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
            }
        }
    }
}
