/*
 * Shows one of three win titles, chosen by WinType, in a box that grows to full size in half a
 * second and then pulses gently. WinEffect's Start and elapsed time drive the scale, and Position
 * is the top-left corner of the full 1000 by 160 box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;

namespace Aztec.Objects
{
    public enum WinTextType
    {
        BigWin,
        SuperBigWin,
        MegaBigWin
    }

    /// <summary>
    /// The title of a big win, by its grade, growing in at Position and then pulsing.
    /// </summary>
    public class WinTextAnimation : WinEffect
    {
        private static readonly Point Size = new Point(1000, 160);

        private readonly Texture2D[] texts = new Texture2D[3];

        public WinTextAnimation(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public WinTextType WinType { get; set; }

        public void ManualLoadContent(ContentManager content)
        {
            foreach (WinTextType type in Enum.GetValues<WinTextType>())
            {
                // Each asset name is the lowercased enum name, such as "superbigwin", and the
                // texture is stored at the enum's integer value.
                texts[(int)type] = content.Load<Texture2D>("Games/Aztec/Textures/Win/" + type.ToString().ToLowerInvariant());
            }
        }

        public override void UnLoadContent()
        {
            Array.Clear(texts);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Texture2D text = texts[(int)WinType];
            if (!running || text == null)
            {
                return;
            }
            // The grow factor reaches 1 at 0.5 s, and the pulse stays within ±5%. At 0.25 s the
            // scale is 0.5 × (1 + 0.05 × sin 1.25) ≈ 0.52.
            float scale = Math.Min(1f, (float)time.TotalSeconds * 2) * (1f + 0.05f * (float)Math.Sin(time.TotalSeconds * 5));
            Vector2 size = Size.ToVector2() * scale;
            // Scaling about the centre of the full-size box keeps the title's middle fixed while
            // it grows and pulses.
            Vector2 center = Position + Size.ToVector2() / 2;
            SpriteBatchExtension.Begin(spriteBatch);
            spriteBatch.Draw(text, new Rectangle((center - size / 2).ToPoint(), size.ToPoint()), Color.White);
            spriteBatch.End();
        }
    }
}
