/*
 * Keeps a current font and colour in static fields for text, and draws through Game1.spriteBatch,
 * so calls belong between that batch's Begin and End. Sprites are always drawn untinted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LetsLearnJapanese
{
    // Drawing in a current font and colour, as GameMaker's drawing calls.
    public class draw
    {
        public static SpriteFont font;
        public static Color colour;

        public static void color(Color c)
        {
            colour = c;
        }

        public static void text(int x, int y, string s)
        {
            Game1.spriteBatch.DrawString(font, s, new Vector2(x, y), colour);
        }

        public static void sprite(Texture2D img, int x, int y)
        {
            Game1.spriteBatch.Draw(img, new Vector2(x, y), Color.White);
        }
    }
}
