/*
 * Tests win rating and win showing. Rate builds a matrix from one-symbol strips, without the game,
 * and rates it with a stake of 20. The game tests record the Slotmachine's win events in order and
 * check the totals, and one checks that a tap aborts a big win's intro. RatingRules then checks
 * line, Wild, Scatter and feature payouts and the alert levels through Rate.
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
    public class WinTests
    {
        private static PayLines Rate(bool feature, params S[] reels)
        {
            PARS pars = new PARS();
            pars.Initialize(10, 12);
            SetReels(pars, false, reels);
            SlotMatrix matrix = new SlotMatrix();
            matrix.Generate(pars, false);
            // The stake is set through Einsatz; Feature switches rating to the feature rules.
            PayLines payLines = new PayLines { Einsatz = 20, Feature = feature };
            payLines.CalculateWinning(matrix);
            return payLines;
        }

        [Fact]
        public void WinningSpinShowsEachLineOnceThenInTurnAndFinishes()
        {
            string events = string.Empty;
            Play(Script);
            // Ten intros, the intro end, ten line wins of 20 each, AfterWin and the end of the
            // spin, in that order.
            Assert.Equal(new string('I', 10) + "F" + new string('W', 10) + "AE", events);

            IEnumerable<Func<bool>> Script(AztecGame game)
            {
                Slotmachine slotmachine = game.Screen.Slotmachine;
                // Nine on reels 0 to 2 makes three of a kind, expected on all ten lines.
                SetReels(slotmachine.PARSheet, false, S.Nine, S.Nine, S.Nine, S.Ten, S.Ten, S.Jack, S.Queen, S.Jack, S.Queen, S.Jack);
                slotmachine.OnLineIntro += (sender, e) => events += "I";
                slotmachine.OnIntroFinished += (sender, e) => events += "F";
                // Any line paying other than 20 shows as "?" and breaks the expected string.
                slotmachine.OnLineWin += (sender, e) => events += e.Win == 20 ? "W" : "?";
                slotmachine.AfterWin += (sender, e) => events += "A";
                slotmachine.OnFinished += (sender, e) => events += "E";
                Tap(game);
                yield return () => events.EndsWith("E");
                // Ten lines at 20 each give 200.
                Assert.Equal(200, slotmachine.TotalWin);
                yield return () => slotmachine.SlotState == SlotMachineState.Ready;
            }
        }

        [Fact]
        public void BigWinAlertsWithShakingAndATapAbortsItsShowing()
        {
            int finished = 0;
            bool shaking = false;
            Play(Script);
            Assert.True(shaking);
            Assert.Equal(1, finished);

            IEnumerable<Func<bool>> Script(AztecGame game)
            {
                Slotmachine slotmachine = game.Screen.Slotmachine;
                SetReels(slotmachine.PARSheet, false, S.King, S.King, S.King, S.King, S.King, S.Jack, S.Queen, S.Jack, S.Queen, S.Jack);
                // Reads Shaking at the moment of the alert, not afterwards.
                slotmachine.OnWinAlert += (sender, e) => shaking = slotmachine.Shaking;
                slotmachine.OnFinished += (sender, e) => finished++;
                Tap(game);
                yield return () => slotmachine.SlotState == SlotMachineState.WinlineIntro;
                // The tap during the intro aborts the showing, and the machine is Ready within the
                // same call.
                Tap(game);
                Assert.Equal(SlotMachineState.Ready, slotmachine.SlotState);
                Assert.True(slotmachine.AnimationAborted);
                Assert.Equal(1600, slotmachine.TotalWin);
            }
        }

        [Fact]
        public void RatingRules()
        {
            // Second-board reels with symbols that pay nothing.
            S[] noWin = { S.Jack, S.Queen, S.Jack, S.Queen, S.Jack };

            PayLines wildLeads = Rate(false, [S.Wild, S.Nine, S.Nine, S.Ten, S.Nine, .. noWin]);
            Assert.Equal(10, wildLeads.WinCount);
            // A leading Wild counts as a Nine, so it pays like three Nines: ten lines at 20.
            Assert.Equal(200, wildLeads.CalcTotalWin());
            Assert.False(wildLeads.WinAlert);
            // The same reels pay three times as much, 600, with the feature rules.
            Assert.Equal(600, Rate(true, [S.Wild, S.Nine, S.Nine, S.Ten, S.Nine, .. noWin]).CalcTotalWin());

            // Four Nines pay nothing when reel 0 breaks the run.
            Assert.Equal(0, Rate(false, [S.Ten, S.Nine, S.Nine, S.Nine, S.Nine, .. noWin]).WinCount);
            // A single Scatter on reel 2 yields only a Scatter win.
            Assert.Equal(new[] { S.Scatter }, Rate(false, [S.Nine, S.Nine, S.Scatter, S.Nine, S.Nine, .. noWin]).Wins.Select(line => line.Symbol));

            // Scatters on main reel 0 and second-board reel 7 give one win of 1000.
            PayLines scatters = Rate(false, [S.Scatter, S.Nine, S.Ten, S.Nine, S.Ten, S.Jack, S.Queen, S.Scatter, S.Queen, S.Jack]);
            Assert.True(scatters.ScatterWin);
            Assert.Equal(1, scatters.WinCount);
            Assert.Equal(1000, scatters.CalcTotalWin());

            PayLines fourOfAKind = Rate(false, [S.Ace, S.Ace, S.Ace, S.Ace, S.Nine, .. noWin]);
            // Four Aces pay 800 and raise the alert, but not the colossal level that five Snakes
            // reach.
            Assert.Equal(800, fourOfAKind.CalcTotalWin());
            Assert.True(fourOfAKind.WinAlert);
            Assert.False(fourOfAKind.ColossalWin);
            Assert.True(Rate(false, [S.Snake, S.Snake, S.Snake, S.Snake, S.Snake, .. noWin]).ColossalWin);
        }
    }
}
