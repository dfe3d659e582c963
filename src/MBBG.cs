/*
 * Animates a background of thin lines that drift steadily across the screen. Initialize fills a
 * fixed array in four groups: two groups of vertical lines moving right and two of horizontal
 * lines moving down, each pair with one faster and one slower set. Update moves each line by its
 * speed and wraps it back to the start. Render draws each line one pixel thick with additive
 * blending. Initialize must run before Update or Render, since both index modelGrid.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace MassBreakers
{
    public class MBBG : GameBase
    {
        /// <summary>
        /// A slot with modelNo -1 is unused and skipped. Models 0 and 1 are vertical lines moving
        /// right along X. Models 2 and 3 are horizontal lines moving down along Y.
        /// </summary>
        protected MBObjectData[] modelGrid;
        protected int maxCount;

        public MBBG(Game1 game)
            : base(game)
        {
        }

        public void Initialize()
        {
            // All four groups must fit in these slots. For example, an 800x600 back buffer takes
            // 26+16+20+12 = 74 slots and leaves the rest at -1.
            maxCount = 160;
            modelGrid = new MBObjectData[maxCount];

            int i;
            int cnt = 0;
            for (i = 0; i < maxCount; i++)
            {
                modelGrid[i] = new MBObjectData();
                modelGrid[i].modelNo = -1;
            }

            {
                // The line count comes from integer division, so an 800-wide buffer gives 26 lines
                // for this group.
                int max = game.graphics.PreferredBackBufferWidth / 30;
                for (i = cnt; i < cnt + max; i++)
                {
                    modelGrid[i].modelNo = 1;
                    // The arithmetic is integer before the float store. With width 800 and max 26,
                    // i=1 gives 800/26 = 30 and i=2 gives 61.
                    modelGrid[i].pos.X = i * game.graphics.PreferredBackBufferWidth / max;
                    modelGrid[i].pos.Y = 0f;
                    modelGrid[i].spd.X = 0.5f;
                    modelGrid[i].spd.Y = 0f;
                }
                // cnt carries the next free slot, so each group starts after the previous one.
                // Positions in later groups are computed from this running index i, not from zero.
                cnt += max;
            }

            {
                int max = game.graphics.PreferredBackBufferWidth / 50;
                for (i = cnt; i < cnt + max; i++)
                {
                    modelGrid[i].modelNo = 0;
                    modelGrid[i].pos.X = i * game.graphics.PreferredBackBufferWidth / max;
                    modelGrid[i].pos.Y = 0f;
                    modelGrid[i].spd.X = 1.0f;
                    modelGrid[i].spd.Y = 0f;
                }
                cnt += max;
            }

            {
                int max = game.graphics.PreferredBackBufferHeight / 30;
                for (i = cnt; i < cnt + max; i++)
                {
                    modelGrid[i].modelNo = 3;
                    // Vertical spacing here and wrapping in Update both use the fixed span 600,
                    // while the line count comes from the back buffer height.
                    modelGrid[i].pos.Y = i * 600 / max;
                    modelGrid[i].pos.X = 0f;
                    modelGrid[i].spd.Y = 0.5f;
                    modelGrid[i].spd.X = 0f;
                }
                cnt += max;
            }

            {
                int max = game.graphics.PreferredBackBufferHeight / 50;
                for (i = cnt; i < cnt + max; i++)
                {
                    modelGrid[i].modelNo = 2;
                    modelGrid[i].pos.Y = i * 600 / max;
                    modelGrid[i].pos.X = 0f;
                    modelGrid[i].spd.Y = 1.0f;
                    modelGrid[i].spd.X = 0f;
                }
            }

        }
        public override void Update()
        {
            int i;
            for (i = 0; i < maxCount; i++)
            {
                if (modelGrid[i].modelNo != -1)
                {
                    // Speeds are constant, so each line moves 0.5 or 1 pixel per frame.
                    modelGrid[i].pos += modelGrid[i].spd;
                    switch (modelGrid[i].modelNo)
                    {
                        case 0://縦運動（大）
                            // The wrap subtracts one full width, so a line at 800.5 on an 800-wide
                            // buffer reappears at 0.5 and keeps its fractional part.
                            if (modelGrid[i].pos.X >= game.graphics.PreferredBackBufferWidth) modelGrid[i].pos.X -= game.graphics.PreferredBackBufferWidth;
                            break;
                        case 1://縦運動（小）
                            if (modelGrid[i].pos.X >= game.graphics.PreferredBackBufferWidth) modelGrid[i].pos.X -= game.graphics.PreferredBackBufferWidth;
                            break;
                        case 2://横運動（大）
                            if (modelGrid[i].pos.Y >= 600) modelGrid[i].pos.Y -= 600;
                            break;
                        case 3://横運動（小）
                            if (modelGrid[i].pos.Y >= 600) modelGrid[i].pos.Y -= 600;
                            break;
                    }
                }
            }
        }
        public override void Render()
        {
            base.Render();

            // Additive blending makes crossing lines brighten each other. The alpha of 128 in
            // colorLine2 halves what a line adds, so the slower 0.5-speed groups (models 1 and 3)
            // look dimmer than the 1.0-speed ones.
            batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);   //begin spritebatch
            int i;
            Color colorLine = new Color(0, 127, 0, 255);
            Color colorLine2 = new Color(0, 127, 0, 128);
            for (i = 0; i < maxCount; i++)
            {
                if (modelGrid[i].modelNo != -1)
                {
                    switch (modelGrid[i].modelNo)
                    {
                        case 0://縦運動（大）
                            // The horizontal extent is the truncated X to X+1, and the vertical
                            // extent runs from 0 to the back buffer height, giving a
                            // one-pixel-wide full-height line.
                            game.drawFigure.Render((int)modelGrid[i].pos.X, 0, (int)modelGrid[i].pos.X + 1, game.graphics.PreferredBackBufferHeight, colorLine);
                            break;
                        case 1://縦運動（小）
                            game.drawFigure.Render((int)modelGrid[i].pos.X, 0, (int)modelGrid[i].pos.X + 1, game.graphics.PreferredBackBufferHeight, colorLine2);
                            break;
                        case 2://横運動（大）
                            // Horizontal lines span the full back buffer width at the truncated Y
                            // to Y+1.
                            game.drawFigure.Render(0, (int)modelGrid[i].pos.Y, game.graphics.PreferredBackBufferWidth, (int)modelGrid[i].pos.Y + 1, colorLine);
                            break;
                        case 3://横運動（小）
                            game.drawFigure.Render(0, (int)modelGrid[i].pos.Y, game.graphics.PreferredBackBufferWidth, (int)modelGrid[i].pos.Y + 1, colorLine2);
                            break;
                    }
                }
            }

            batch.End();
        }
    }
}
