/*
 * Draws solid, color-tinted rectangles by stretching a one-pixel white texture over the target
 * area. Initialize must run before either Render overload, because it fetches the device and
 * creates that texture. Each Render call then puts the corners in order, runs the base render step
 * and draws inside its own Begin/End pair, using either the inherited batch or one the caller
 * passes in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MassBreakers
{
    public class DrawFigure : GameBase
    {
        /// <summary>
        /// A single white texel; the draw color tints it, so every fill color comes from this one
        /// texture.
        /// </summary>
        private Texture2D texFigure;

        public DrawFigure(Game1 game)
            : base(game)
        {
        }

        public void Initialize()
        {
            GetDevice();

            texFigure = new Texture2D(device, 1, 1, false, game.display.Format);
            // Fills the pixel with opaque white, so the tint given to Draw shows unchanged, alpha
            // included, under non-premultiplied blending.
            texFigure.SetData(0, new Rectangle(0, 0, 1, 1), new Color[1] { Color.White }, 0, 1);
        }

        public void Render(int left, int top, int right, int bottom, Color color)
        {
            int t;

            // Corners may come in either order; swapping keeps width and height non-negative.
            // Example: (10, 50, 4, 20) becomes left 4, right 10, top 20, bottom 50.
            if (left > right)
            {
                t = left;
                left = right;
                right = t;
            }
            if (top > bottom)
            {
                t = top;
                top = bottom;
                bottom = t;
            }

            // Right and bottom are exclusive: (0, 0, 5, 5) covers 5×5 pixels, and equal
            // coordinates give an empty rectangle.
            Rectangle rct = new Rectangle(left, top, right - left, bottom - top);

            base.Render();

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            batch.Draw(texFigure, rct, color);

            batch.End();
        }

        public void RenderLine(int left, int top, int right, int bottom, Color color)
        {
            if (left > right)
            {
                int t = left;
                left = right;
                right = t;
            }
            if (top > bottom)
            {
                int t = top;
                top = bottom;
                bottom = t;
            }

            base.Render();

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            batch.End();
        }

        public void Render(SpriteBatch spriteBatch, int left, int top, int right, int bottom, Color color)
        {
            int t;

            if (left > right)
            {
                t = left;
                left = right;
                right = t;
            }
            if (top > bottom)
            {
                t = top;
                top = bottom;
                bottom = t;
            }

            Rectangle rct = new Rectangle(left, top, right - left, bottom - top);

            base.Render();

            // The passed batch is begun and ended here, so the caller must not already have it
            // begun.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(texFigure, rct, color);

            spriteBatch.End();
        }
    }
}
