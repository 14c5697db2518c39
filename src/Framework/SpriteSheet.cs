using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    /// <summary>
    /// A texture with numbered source rectangles, loaded through SpriteSheetReader.
    /// </summary>
    public class SpriteSheet
    {
        private readonly Rectangle[] rectangles;

        public SpriteSheet(Texture2D texture, Rectangle[] rectangles)
        {
            Texture = texture;
            this.rectangles = rectangles;
        }

        public Texture2D Texture { get; private set; }

        public int Count
        {
            get { return rectangles.Length; }
        }

        public Rectangle SourceRectangle(int index)
        {
            return rectangles[index];
        }
    }

    /// <summary>
    /// Body: the texture object, an int32 count, then x, y, width and height (int32) per rectangle.
    /// </summary>
    public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
    {
        protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
        {
            Texture2D texture = input.ReadObject<Texture2D>();
            Rectangle[] rectangles = new Rectangle[input.ReadInt32()];
            for (int i = 0; i < rectangles.Length; i++)
            {
                rectangles[i] = new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32());
            }
            return new SpriteSheet(texture, rectangles);
        }
    }
}
