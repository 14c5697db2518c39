/*
 * Shows the wins listed in a PayLines object by lighting places on the Slotmachine and drawing
 * frames and lines over them. PlayAnimation sets the mode and lights the first step. Update moves
 * `current` to the next win each time IntroTime or LineTime passes, wrapping to -1 (all wins)
 * after the last one. The first wrap ends the intro, and the next wrap raises OnAnimationStartLoop
 * and the one-time OnAnimationFinished. StopAnimation and AbortAnimation clear `playing`, which
 * stops both Update and Draw. Draw needs the texture from StartLoading.
 */
using System;
using System.Collections.Generic;
using Aztec.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;
using RENNONEX.Core.Widgets;

namespace Aztec.Reels
{
    /// <summary>
    /// Shows the wins of an outcome: with the intro each win once, then rounds of all wins
    /// together followed by each win in turn, until StopAnimation. The showing counts as finished
    /// after the first round.
    /// </summary>
    public class WinLines : Widget
    {
        private static readonly TimeSpan IntroTime = TimeSpan.FromMilliseconds(500);

        private static readonly TimeSpan LineTime = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// Colours are picked by line index modulo six, so index 7 is drawn yellow.
        /// </summary>
        private static readonly Color[] Colors = { Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Magenta, Color.Orange };

        private readonly PayLines payLines;

        private readonly Slotmachine slotmachine;

        /// <summary>
        /// Plain texture used, stretched, for frames and line segments; null before StartLoading
        /// and after UnLoadContent, and Draw then shows nothing.
        /// </summary>
        private Texture2D blank;

        private TimeSpan elapsed;

        /// <summary>
        /// Passed to SwitchLightByLine for every single win shown.
        /// </summary>
        private bool feature;

        /// <summary>
        /// True while the first pass runs; it picks IntroTime over LineTime and OnWinLineIntro over
        /// OnWinLineAnimation.
        /// </summary>
        private bool intro;

        private bool playing;

        /// <summary>
        /// Guards OnAnimationFinished so that it is raised once per PlayAnimation, whether the loop
        /// or an abort comes first.
        /// </summary>
        private bool finished;

        /// <summary>
        /// The win shown, or -1 for all of them.
        /// </summary>
        private int current;

        public event EventHandler<WinLineEventArgs> OnWinLineIntro;

        public event EventHandler<WinLineEventArgs> OnWinLineAnimation;

        public event EventHandler OnIntroFinished;

        public event EventHandler OnAnimationStartLoop;

        public event EventHandler OnAnimationFinished;

        public WinLines(IWidgetManager manager, IWidget parent, PayLines payLines, SlotAnimations slotAnimations, Slotmachine slotmachine)
            : base(manager, parent)
        {
            this.payLines = payLines;
            this.slotmachine = slotmachine;
        }

        public bool Aborted { get; private set; }

        public void StartLoading()
        {
            blank = manager.ContentByName("winanimation").Load<Texture2D>("Core/Textures/blank");
        }

        public override void UnLoadContent()
        {
            blank = null;
        }

        public void PlayAnimation(bool feature, bool intro)
        {
            this.feature = feature;
            this.intro = intro;
            // With the intro the first win is lit at once; without it the showing opens with all
            // wins together.
            current = intro ? 0 : -1;
            finished = false;
            Aborted = false;
            playing = true;
            Visible = true;
            Show();
        }

        /// <summary>
        /// Does not raise OnAnimationFinished; only the loop and AbortAnimation do that.
        /// </summary>
        public void StopAnimation()
        {
            playing = false;
            Visible = false;
        }

        /// <summary>
        /// Ends the showing at once. Unless the next game starts by itself, the winning places stay
        /// lit.
        /// </summary>
        public void AbortAnimation(bool autostart)
        {
            // An abort after the showing has stopped does nothing, so Aborted and the lights stay
            // as they are.
            if (!playing)
            {
                return;
            }
            Aborted = true;
            StopAnimation();
            if (!autostart)
            {
                slotmachine.SwitchLightByMap();
            }
            Finish();
        }

        private void Finish()
        {
            if (!finished)
            {
                finished = true;
                OnAnimationFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Show()
        {
            elapsed = TimeSpan.Zero;
            if (current < 0)
            {
                // Lights every winning place at once.
                slotmachine.SwitchLightByMap();
                return;
            }
            WinLineEventArgs args = new WinLineEventArgs(payLines.Wins[current]);
            slotmachine.SwitchLightByLine(args.Line, feature);
            (intro ? OnWinLineIntro : OnWinLineAnimation)?.Invoke(this, args);
        }

        public override void Update(GameTime gameTime)
        {
            if (!playing)
            {
                return;
            }
            elapsed += gameTime.ElapsedGameTime;
            // Each step lasts 500 ms in the intro and 1000 ms after it.
            if (elapsed < (intro ? IntroTime : LineTime))
            {
                return;
            }
            current++;
            // Trace with two wins and the intro: wins 0 and 1 are shown, then the index wraps to
            // -1 and the intro ends. After that come all wins, win 0 and win 1, then the wrap
            // finishes the showing and the rounds repeat.
            if (current == payLines.WinCount)
            {
                current = -1;
                if (intro)
                {
                    intro = false;
                    OnIntroFinished?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAnimationStartLoop?.Invoke(this, EventArgs.Empty);
                    Finish();
                }
            }
            // A handler of the events raised above may stop the showing, and then nothing new is
            // lit.
            if (playing)
            {
                Show();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!playing || blank == null)
            {
                return;
            }
            SpriteBatchExtension.Begin(spriteBatch);
            for (int i = 0; i < payLines.WinCount; i++)
            {
                // All wins are drawn while `current` is -1, otherwise only the current one.
                if (current < 0 || current == i)
                {
                    DrawLine(spriteBatch, payLines.Wins[i]);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// A frame around each paying place and, for a line, the line through its places.
        /// </summary>
        private void DrawLine(SpriteBatch spriteBatch, PayLine line)
        {
            Color color = Colors[line.Index % Colors.Length];
            List<SlotLine> slotLines = slotmachine.SlotLines;
            // Frames only the first Count places, the paying ones.
            for (int i = 0; i < line.Count; i++)
            {
                SpriteBatchExtension.DrawFrame(spriteBatch, blank, slotLines[line.Places[i].X].Place(line.Places[i].Y), 4, color);
            }
            if (line.Symbol == SlotSymbol.Scatter)
            {
                return;
            }
            // Segments join the centres of consecutive places over all of Places, which can be
            // longer than Count.
            for (int i = 1; i < line.Places.Length; i++)
            {
                Vector2 from = slotLines[line.Places[i - 1].X].Place(line.Places[i - 1].Y).Center.ToVector2();
                Vector2 to = slotLines[line.Places[i].X].Place(line.Places[i].Y).Center.ToVector2();
                Vector2 path = to - from;
                // The texture is turned by the segment's angle about the middle of its left edge,
                // stretched by the segment's length along it and by 5 across, so the bar lies
                // centred on the line.
                spriteBatch.Draw(blank, from, null, color, (float)Math.Atan2(path.Y, path.X), new Vector2(0, 0.5f), new Vector2(path.Length(), 5), SpriteEffects.None, 0);
            }
        }
    }
}
