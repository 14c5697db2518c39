/*
 * Draws a wheel of twelve additively blended rays around Position, which rotates with the time
 * WinEffect counts since Start. Until ManualLoadContent has loaded the texture, or while the
 * effect is stopped, nothing is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;

namespace Aztec.Objects
{
    /// <summary>
    /// Rays of light turning around Position.
    /// </summary>
    public class WinShineAnimation : WinEffect
    {
        private const int Rays = 12;

        private Texture2D shine;

        public WinShineAnimation(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public void ManualLoadContent(ContentManager content)
        {
            shine = content.Load<Texture2D>("Games/Aztec/Textures/Win/shine");
        }

        public override void UnLoadContent()
        {
            shine = null;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!running || shine == null)
            {
                return;
            }
            // The wheel turns half a radian per second, so a full turn takes about 12.6 seconds.
            float turn = (float)time.TotalSeconds * 0.5f;
            SpriteBatchExtension.Begin(spriteBatch, SpriteSortMode.Deferred, BlendState.Additive, null, null, null);
            for (int i = 0; i < Rays; i++)
            {
                // The rays sit 30 degrees apart. Origin (0, 0.5) pins each ray at its left edge,
                // and the scale stretches the texture into a long thin bar.
                spriteBatch.Draw(shine, Position, null, Color.White, turn + MathHelper.TwoPi * i / Rays, new Vector2(0, 0.5f), new Vector2(520, 36), SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}
