/*
 * Static helpers taking the batch as an argument: two Begin overloads that pass straight through,
 * and DrawFrame, which draws a rectangle outline as four filled bars. DrawFrame must run between
 * Begin and End like any other Draw call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RENNONEX.Core.SpriteBatchExt
{
    public static class SpriteBatchExtension
    {
        public static void Begin(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
        }

        public static void Begin(SpriteBatch spriteBatch, SpriteSortMode sortMode, BlendState blendState, SamplerState samplerState, DepthStencilState depthStencilState, RasterizerState rasterizerState)
        {
            spriteBatch.Begin(sortMode, blendState, samplerState, depthStencilState, rasterizerState);
        }

        /// <summary>
        /// Draws the outline of rect, thickness pixels wide inside it, with a white texture.
        /// </summary>
        public static void DrawFrame(SpriteBatch spriteBatch, Texture2D blank, Rectangle rect, int thickness, Color color)
        {
            // Top, bottom, left and right bars; for rect (10,10,100,50) with thickness 3 they are
            // (10,10,100,3), (10,57,100,3), (10,10,3,50) and (107,10,3,50). The corners are drawn
            // twice, so a translucent colour shows darker there.
            spriteBatch.Draw(blank, new Rectangle(rect.X, rect.Y, rect.Width, thickness), color);
            spriteBatch.Draw(blank, new Rectangle(rect.X, rect.Bottom - thickness, rect.Width, thickness), color);
            spriteBatch.Draw(blank, new Rectangle(rect.X, rect.Y, thickness, rect.Height), color);
            spriteBatch.Draw(blank, new Rectangle(rect.Right - thickness, rect.Y, thickness, rect.Height), color);
        }
    }
}
