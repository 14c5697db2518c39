/*
 * Test harness that runs one AztecGame on a background thread for the whole test process. A test
 * calls Play, which queues its script with a completion source and blocks. On each frame the
 * Driver component takes a queued script when none is running, resets the reel strips and steps
 * the script's enumerator. It moves on only while the condition the script last yielded holds,
 * then completes or faults the source. The helpers set strips, simulate a tap, wait one frame and
 * compare the shown symbols with a matrix.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aztec.Logic;
using Aztec.Objects;
using Aztec.Reels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aztec.Tests
{
    /// <summary>
    /// Runs the real game once for all tests (MonoGame runs one game a process) on a thread of its
    /// own. A component steps each test's script once per frame, every yielded condition being
    /// waited for before the script goes on; before a script the reel strips are set anew.
    /// </summary>
    public static class GameRun
    {
        /// <summary>
        /// Play adds work here from test threads; the game thread takes it in the Driver's Update.
        /// </summary>
        private static readonly BlockingCollection<(Func<AztecGame, IEnumerable<Func<bool>>>, TaskCompletionSource)> Scripts = new();

        /// <summary>
        /// Initialised on first use of the class, so the game starts before the first script is
        /// queued.
        /// </summary>
        private static readonly AztecGame Game = Start();

        /// <summary>
        /// The symbols each reel showed on the first frame.
        /// </summary>
        public static SlotSymbol[][] FirstReels { get; private set; }

        private sealed class Driver : GameComponent
        {
            private IEnumerator<Func<bool>> steps;
            private TaskCompletionSource done;
            private Func<bool> waiting;
            private Stopwatch clock;

            public Driver(AztecGame game)
                : base(game)
            {
            }

            public override void Update(GameTime gameTime)
            {
                Slotmachine slotmachine = ((AztecGame)Game).Screen.Slotmachine;
                // Captured once, on the first frame; ReelInfo.Rows takes the one-based reel
                // number.
                FirstReels ??= slotmachine.SlotLines.Select((line, reel) => Enumerable.Range(0, ReelInfo.Rows(reel + 1)).Select(line.Symbol).ToArray()).ToArray();
                // A new script is taken only when the previous one has ended.
                if (steps == null && Scripts.TryTake(out var next))
                {
                    // Resets the strips before each script so that a SetReels call from one test
                    // does not leak into the next.
                    slotmachine.PARSheet.Initialize(10, 12);
                    steps = next.Item1((AztecGame)Game).GetEnumerator();
                    done = next.Item2;
                    waiting = null;
                    clock = Stopwatch.StartNew();
                }
                try
                {
                    // A true condition lets the script continue within the same frame; a false one
                    // is tried again on the next frame.
                    while (steps != null && (waiting == null || waiting()))
                    {
                        if (clock.Elapsed > TimeSpan.FromMinutes(2))
                        {
                            throw new TimeoutException("the script waited too long");
                        }
                        if (!steps.MoveNext())
                        {
                            steps = null;
                            done.SetResult();
                            return;
                        }
                        waiting = steps.Current;
                    }
                }
                catch (Exception e)
                {
                    // Assertion failures, thrown in the script body or in a condition, fault the
                    // task; Play rethrows them on the test thread.
                    steps = null;
                    done.SetException(e);
                }
            }
        }

        private static AztecGame Start()
        {
            AztecGame game = null;
            using ManualResetEventSlim created = new ManualResetEventSlim();
            // The game is built and run on its own thread; Start waits only until the Driver is
            // added. The background thread does not keep the process alive.
            new Thread(() =>
            {
                game = new AztecGame();
                game.Components.Add(new Driver(game));
                created.Set();
                game.Run();
            }) { IsBackground = true }.Start();
            created.Wait();
            return game;
        }

        public static void Play(Func<AztecGame, IEnumerable<Func<bool>>> script)
        {
            TaskCompletionSource done = new TaskCompletionSource();
            Scripts.Add((script, done));
            // Blocks the test until the script completes; GetResult rethrows the script's
            // exception itself.
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// A condition that holds from the next frame on.
        /// </summary>
        public static Func<bool> NextFrame()
        {
            bool waited = false;
            // On the first check this sets `waited` and returns false, and from then on it returns
            // true, so the script resumes one frame later.
            return () => waited || !(waited = true);
        }

        public static void Tap(AztecGame game)
        {
            // A single press at the origin with no gestures.
            game.Screen.HandleInput(new TouchCollection(new[] { new TouchLocation(0, TouchLocationState.Pressed, Vector2.Zero) }), new List<GestureSample>());
        }

        /// <summary>
        /// Gives every reel a strip of one symbol, so each column shows only that symbol.
        /// </summary>
        public static void SetReels(PARS pars, bool feature, params SlotSymbol[] symbols)
        {
            // A one-entry strip per reel for all ten reels, so `symbols` needs at least ten
            // entries.
            for (int reel = 0; reel < 10; reel++)
            {
                (feature ? pars.FeatureStrips : pars.Strips)[reel] = new[] { (int)symbols[reel] };
            }
        }

        public static bool Shows(Slotmachine slotmachine, SlotMatrix matrix)
        {
            for (int reel = 0; reel < 10; reel++)
            {
                // Compares every visible row of each reel.
                for (int row = 0; row < (ReelInfo.Rows(reel + 1)); row++)
                {
                    if (slotmachine.SlotLines[reel].Symbol(row) != matrix.GetValues(reel, row))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
