/*
 * Blinks a row of multiplier badges while the effect inherited from WinEffect runs. Start and Stop
 * switch it on and off, and the elapsed time drives the blink.
 */
using System;
using Aztec.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;

namespace Aztec.Objects
{
    /// <summary>
    /// The free games' win multiplier, one badge per time the win counts, blinking at Position.
    /// </summary>
    public class FreeGamesMultiplicator : WinEffect
    {
        private const int Size = 90;

        private Texture2D badge;

        public FreeGamesMultiplicator(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public override void LoadContent(ContentManager content)
        {
            badge = content.Load<Texture2D>("Games/Aztec/Textures/Feature/multiplicator");
        }

        public override void UnLoadContent()
        {
            badge = null;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!running || badge == null)
            {
                return;
            }
            // Alpha swings between 0.2 and 1.0, with one full blink about every 0.79 seconds (2π /
            // 8).
            Color color = Color.White * (0.6f + 0.4f * (float)Math.Sin(time.TotalSeconds * 8));
            SpriteBatchExtension.Begin(spriteBatch);
            // Draws one badge per PayLines.FeatureFactor, each 100 px right of the last. A factor
            // of 3 puts them at X, X + 100 and X + 200; a factor of 0 draws none.
            for (int i = 0; i < PayLines.FeatureFactor; i++)
            {
                spriteBatch.Draw(badge, new Rectangle((int)Position.X + i * (Size + 10), (int)Position.Y, Size, Size), color);
            }
            spriteBatch.End();
        }
    }
}
