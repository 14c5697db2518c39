/*
 * Draws the animated places of a win over the reels, using a 10 by 12 grid of settings that
 * Animate fills and Reset clears. For each set place it redraws the stop-matrix symbol at the
 * reel's current Place, shaking included, then draws the AnimationPlayer frame on top. The pulse
 * follows AnimationPlayer's clock. Nothing is drawn until Enabled is set.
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
    /// Draws the animated places over the reels: the symbol, pulsing unless still, and the
    /// AnimationPlayer's frames of its animation, golden where more than one win shares the place.
    /// </summary>
    public class SlotAnimations : Widget
    {
        private readonly AnimationPlayer aniPlayer;

        private readonly List<SlotLine> slotLines;

        private readonly Slotmachine slotmachine;

        /// <summary>
        /// The grids are indexed [reel, row], matching ten reels of at most twelve rows. None marks
        /// a place that is not animated.
        /// </summary>
        private readonly SlotAnimationType[,] types = new SlotAnimationType[10, 12];

        private readonly bool[,] still = new bool[10, 12];

        private readonly bool[,] shared = new bool[10, 12];

        public SlotAnimations(IWidgetManager manager, IWidget parent, AnimationPlayer aniPlayer, List<SlotLine> slotLines, Slotmachine slotmachine)
            : base(manager, parent)
        {
            this.aniPlayer = aniPlayer;
            this.slotLines = slotLines;
            this.slotmachine = slotmachine;
            Enabled = false;
        }

        public void Animate(int reel, int row, SlotAnimationType type, bool still, bool shared)
        {
            types[reel, row] = type;
            this.still[reel, row] = still;
            this.shared[reel, row] = shared;
        }

        public void Reset()
        {
            // Only the types are cleared. Still and shared keep their old values, but they are
            // read only for places that have a type.
            Array.Clear(types);
        }

        public override void UnLoadContent()
        {
            Reset();
        }

        public void DrawOverlay(SpriteBatch spriteBatch)
        {
            if (!Enabled)
            {
                return;
            }
            // The scale stays within 1 ± 0.06 and cycles at six radians per second.
            float pulse = 1f + 0.06f * (float)Math.Sin(aniPlayer.Time.TotalSeconds * 6);
            SpriteBatchExtension.Begin(spriteBatch);
            for (int reel = 0; reel < 10; reel++)
            {
                for (int row = 0; row < 12; row++)
                {
                    if (types[reel, row] == SlotAnimationType.None)
                    {
                        continue;
                    }
                    Rectangle place = slotLines[reel].Place(row);
                    if (!still[reel, row])
                    {
                        // Grows the place by half the extra size on each side, so it stays
                        // centred. A 180 px place at pulse 1.06 gains about 5 px per side, and the
                        // place shrinks the same way when the pulse is below 1.
                        place.Inflate(place.Width * (pulse - 1f) / 2, place.Height * (pulse - 1f) / 2);
                    }
                    spriteBatch.Draw(slotmachine.SheetSymbols.Texture, place, slotmachine.SheetSymbols.SourceRectangle((int)slotmachine.StopValues.GetValues(reel, row)), Color.White);
                    aniPlayer.Draw(spriteBatch, types[reel, row], place, shared[reel, row] ? Color.Gold : Color.White);
                }
            }
            spriteBatch.End();
        }
    }

    /// <summary>
    /// A layer above the slot animations; the slot machine only constructs it.
    /// </summary>
    public class SlotAnimationsOverlay : Widget
    {
        public SlotAnimationsOverlay(IWidgetManager manager, IWidget parent, SlotAnimations slotAnimations)
            : base(manager, parent)
        {
        }
    }
}
