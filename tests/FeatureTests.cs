/*
 * Checks the free-game feature through the running game. Scatters on main reels 0 and 2 open a
 * dialog, and a tap starts ten free games. The test cuts the feature to two games and records the
 * free games left each time a game finishes. When the feature ends it checks the total win and
 * that the base reels again show the base strips.
 */
using System;
using System.Collections.Generic;
using Aztec.Logic;
using Aztec.Reels;
using Xunit;
using static Aztec.Tests.GameRun;
using S = Aztec.Logic.SlotSymbol;

namespace Aztec.Tests
{
    public class FeatureTests
    {
        [Fact]
        public void ThreeScattersOpenTheFreeGamesWhichCountDownAndRestoreTheBaseReels()
        {
            List<int> left = new List<int>();
            Play(Script);
            Assert.Equal(new[] { 1, 0 }, left);

            IEnumerable<Func<bool>> Script(AztecGame game)
            {
                Slotmachine slotmachine = game.Screen.Slotmachine;
                SetReels(slotmachine.PARSheet, false, S.Scatter, S.Nine, S.Scatter, S.Ten, S.Nine, S.Jack, S.Queen, S.Jack, S.Queen, S.Jack);
                // Feature strips are given symbols that pay nothing, so the free games add no win.
                SetReels(slotmachine.PARSheet, true, S.Ten, S.Nine, S.Ten, S.Nine, S.Ten, S.Queen, S.Jack, S.Queen, S.Jack, S.Queen);
                Tap(game);
                yield return () => slotmachine.DialogBox.Visible;
                Assert.False(slotmachine.Feature);
                // Closing the dialog is what switches the feature on.
                Tap(game);
                Assert.True(slotmachine.Feature);
                Assert.Equal(10, slotmachine.FreeGames);
                // Shortens the feature; the handler is added only now, so the spin that won the
                // feature is not recorded and `left` receives 1, then 0.
                slotmachine.FreeGames = 2;
                slotmachine.OnFinished += (sender, e) => left.Add(slotmachine.FreeGames);
                yield return () => !slotmachine.Feature;
                // The scatter win alone, since the free games paid nothing.
                Assert.Equal(1000, slotmachine.TotalWin);
                Assert.Equal(S.Scatter, slotmachine.SlotLines[2].Symbol(3));
                Assert.Equal(S.Nine, slotmachine.SlotLines[1].Symbol(0));
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
            }
        }
    }
}
