/*
 * Animates a Wild growing from its place on main reel `reel` until it covers the whole column of
 * second-board reel 5 + reel, over one second and after an optional delay. Start arms the widget.
 * Update first spends the delay, then adds frame time to elapsed, and at one second disables the
 * widget and raises OnFinished. Draw reads the same delay and elapsed fields, so nothing is drawn
 * while the delay runs, and each frame it interpolates a rectangle between the Wild's place and
 * the target column.
 */
using System;
using Aztec.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;
using RENNONEX.Core.Widgets;

namespace Aztec.Reels
{
    /// <summary>
    /// The Wild of main reel i grows over onto second-board reel 5 + i; Enabled from Start until
    /// OnFinished.
    /// </summary>
    public class SymbolExpandAnimation : Widget
    {
        private static readonly TimeSpan Duration = TimeSpan.FromMilliseconds(1000);

        private readonly Slotmachine slotmachine;

        private readonly int reel;

        /// <summary>
        /// Time still to wait before the growth begins; Update counts it down and it may end
        /// slightly below zero.
        /// </summary>
        private TimeSpan delay;

        private TimeSpan elapsed;

        public event EventHandler OnFinished;

        public SymbolExpandAnimation(IWidgetManager manager, IWidget parent, Slotmachine slotmachine, int reel)
            : base(manager, parent)
        {
            this.slotmachine = slotmachine;
            this.reel = reel;
            Enabled = false;
        }

        /// <summary>
        /// Can be called again while running; the delay and the growth start over from zero.
        /// </summary>
        public void Start(TimeSpan delay)
        {
            this.delay = delay;
            elapsed = TimeSpan.Zero;
            Enabled = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (!Enabled)
            {
                return;
            }
            if (delay > TimeSpan.Zero)
            {
                // The frame that takes the delay to zero or below adds nothing to elapsed, and the
                // overshoot is dropped: with a 100 ms delay and 16 ms frames, growth starts on the
                // eighth frame.
                delay -= gameTime.ElapsedGameTime;
                return;
            }
            elapsed += gameTime.ElapsedGameTime;
            if (elapsed >= Duration)
            {
                Enabled = false;
                OnFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!Enabled || delay > TimeSpan.Zero)
            {
                return;
            }
            SlotLine main = slotmachine.SlotLines[reel];
            int row = 0;
            // Finds the topmost of rows 0 to 2 that holds the Wild; if none does, row ends at 3
            // and that place is used.
            while (row < 3 && main.Symbol(row) != SlotSymbol.Wild)
            {
                row++;
            }
            Rectangle from = main.Place(row);
            // The union spans from the place of row 0 to the place of row 11, covering the whole
            // column between them.
            Rectangle to = Rectangle.Union(slotmachine.SlotLines[5 + reel].Place(0), slotmachine.SlotLines[5 + reel].Place(11));
            // Fraction of the growth done, for example 250 ms gives 0.25. Update disables the
            // widget once elapsed reaches Duration, so while it is drawn the fraction stays below
            // 1.
            float amount = (float)(elapsed / Duration);
            Rectangle rect = new Rectangle(
                (int)MathHelper.Lerp(from.X, to.X, amount),
                (int)MathHelper.Lerp(from.Y, to.Y, amount),
                (int)MathHelper.Lerp(from.Width, to.Width, amount),
                (int)MathHelper.Lerp(from.Height, to.Height, amount));
            SpriteBatchExtension.Begin(spriteBatch);
            spriteBatch.Draw(slotmachine.SheetSymbols.Texture, rect, slotmachine.SheetSymbols.SourceRectangle((int)SlotSymbol.Wild), Color.White * 0.85f);
            spriteBatch.End();
        }
    }
}
