/*
 * Keeps the sprite sheets for winning-symbol animations and one clock that picks their frames.
 * LoadAll loads the resident Scatter and Wild sheets. For a win, AddFromPayLines collects the
 * needed types, StartLoading loads the missing ones, and UnloadAnimations drops the non-resident
 * ones again and empties the list. SlotAnimations calls Draw for each animated place; Draw skips
 * any type whose sheet is not loaded yet.
 */
using System;
using System.Collections.Generic;
using Aztec.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Widgets;
using SpriteSheetRuntime;

namespace Aztec.Reels
{
    /// <summary>
    /// The frame animations of winning symbols, one sprite sheet per SlotAnimationType. Scatter
    /// and Wild stay loaded; the others are loaded from "winanimation" for the win that needs them.
    /// </summary>
    public class AnimationPlayer : Widget
    {
        private const string Folder = "Games/Aztec/Animations/";

        private static readonly TimeSpan FrameTime = TimeSpan.FromMilliseconds(120);

        /// <summary>
        /// These sheets survive UnloadAnimations; only UnLoadContent removes them.
        /// </summary>
        private static readonly SlotAnimationType[] Resident = { SlotAnimationType.Scatter, SlotAnimationType.Wild };

        private readonly Dictionary<SlotAnimationType, SpriteSheet> sheets = new Dictionary<SlotAnimationType, SpriteSheet>();

        /// <summary>
        /// The types the current win needs, without duplicates, in the order they were first found.
        /// </summary>
        private readonly List<SlotAnimationType> wanted = new List<SlotAnimationType>();

        public AnimationPlayer(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public TimeSpan Time { get; private set; }

        public void LoadAll()
        {
            foreach (SlotAnimationType type in Resident)
            {
                sheets[type] = manager.ContentByName("animations").Load<SpriteSheet>(Folder + type);
            }
        }

        /// <summary>
        /// Notes the animations that the winning places of the outcome need.
        /// </summary>
        public void AddFromPayLines(PayLines payLines, Slotmachine slotmachine)
        {
            foreach (PayLine line in payLines.Wins)
            {
                for (int i = 0; i < line.Count; i++)
                {
                    // Maps the symbol at each winning place of the stop matrix to its animation
                    // type. Places that map to None are skipped.
                    SlotAnimationType type = AnimationHelper.WinPatternToType(slotmachine.StopValues.GetValues(line.Places[i].X, line.Places[i].Y), false);
                    if (type != SlotAnimationType.None && !wanted.Contains(type))
                    {
                        wanted.Add(type);
                    }
                }
            }
            // The two halves of the tall figure are wanted together and moved to the end, so
            // [Person2, Frog] becomes [Frog, Person1, Person2].
            if (wanted.Contains(SlotAnimationType.Person1) || wanted.Contains(SlotAnimationType.Person2))
            {
                wanted.Remove(SlotAnimationType.Person1);
                wanted.Remove(SlotAnimationType.Person2);
                wanted.Add(SlotAnimationType.Person1);
                wanted.Add(SlotAnimationType.Person2);
            }
        }

        public void StartLoading()
        {
            foreach (SlotAnimationType type in wanted)
            {
                if (!sheets.ContainsKey(type))
                {
                    SpriteSheet sheet = manager.ContentByName("winanimation").Load<SpriteSheet>(Folder + type);
                    // Only the insertion is locked. The load runs outside the lock, so Draw is not
                    // held up while a sheet loads.
                    lock (sheets)
                    {
                        sheets[type] = sheet;
                    }
                }
            }
        }

        public void UnloadAnimations()
        {
            lock (sheets)
            {
                foreach (SlotAnimationType type in wanted)
                {
                    // Resident sheets are kept even when a win wanted them.
                    if (Array.IndexOf(Resident, type) < 0)
                    {
                        sheets.Remove(type);
                    }
                }
            }
            wanted.Clear();
        }

        public override void UnLoadContent()
        {
            lock (sheets)
            {
                sheets.Clear();
            }
            wanted.Clear();
        }

        public override void Update(GameTime gameTime)
        {
            Time += gameTime.ElapsedGameTime;
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the current frame of an animation into rect, if it is loaded.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SlotAnimationType type, Rectangle rect, Color color)
        {
            lock (sheets)
            {
                if (sheets.TryGetValue(type, out SpriteSheet sheet))
                {
                    // Every animation uses the same Time, so all run in step. At 1.3 s, 1.3 / 0.12
                    // = 10.8 gives frame 10, which wraps to frame 2 on an 8-frame sheet.
                    int frame = (int)(Time / FrameTime) % sheet.Count;
                    spriteBatch.Draw(sheet.Texture, rect, sheet.SourceRectangle(frame), color);
                }
            }
        }
    }
}
