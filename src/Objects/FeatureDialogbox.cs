/*
 * Draws an 800 by 400 dialog texture centred on the screen, tinted by the widget's FadeColor.
 * Nothing is drawn until ManualLoadContent has loaded the texture, and UnLoadContent puts it back
 * in that state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;
using RENNONEX.Core.Widgets;

namespace Aztec.Objects
{
    /// <summary>
    /// The box that announces the free games, in the middle of the screen.
    /// </summary>
    public class FeatureDialogbox : Widget
    {
        private static readonly Point Size = new Point(800, 400);

        private Texture2D box;

        public FeatureDialogbox(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public void ManualLoadContent(ContentManager content)
        {
            box = content.Load<Texture2D>("Games/Aztec/Textures/Feature/dialogbox");
        }

        public override void UnLoadContent()
        {
            box = null;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (box == null)
            {
                return;
            }
            SpriteBatchExtension.Begin(spriteBatch);
            // The top-left corner is the screen centre minus half the size. With a centre at (960,
            // 540), the box covers (560, 340) to (1360, 740).
            spriteBatch.Draw(box, new Rectangle(manager.ScreenRect.Center - new Point(Size.X / 2, Size.Y / 2), Size), FadeColor);
            spriteBatch.End();
        }
    }
}
