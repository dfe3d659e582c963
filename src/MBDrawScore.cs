/*
 * Draws the in-game side panels and the score readouts with a timed entrance. Initialize zeroes
 * the frame counters and Update advances them once per frame. Render reads timer to slide two
 * green panels in from the screen edges over the first 120 frames, and to fade the text in between
 * frames 60 and 180. The values come from game.status and are drawn through game.mbFont; the
 * panels are drawn through game.drawFigure.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MassBreakers
{
    public class MBDrawScore : GameBase
    {
        public MBDrawScore(Game1 game)
            : base(game)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public void Initialize()
        {
            timer = 0;
            sequence = 0;
        }

        public override void Update()
        {
            base.Update();

            timer++;
            sequence++;
        }

        public override void Render()
        {
            base.Render();

            string str;
            byte alpha;
            int offset;
            if (timer < 120)
            {
                int t = 120;
                offset = t - timer;
                alpha = (byte)(200-offset);
                // Ease-out slide: offset shrinks quadratically from game.LeftTop to 0. At timer 0
                // offset equals LeftTop, so both panels have zero width; at timer 60 it is a
                // quarter of LeftTop.
                offset = offset * offset * game.LeftTop / (t * t);
            }
            else
            {
                offset = 0;
                alpha = 200;
            }

            game.drawFigure.Render(0, 0, game.LeftTop-offset, (int)game.screen.Y, Color.Green);
            // The right panel is given right-to-left; DrawFigure.Render swaps the corners.
            game.drawFigure.Render((int)game.screen.X, 0, (int)game.screen.X - game.LeftTop + offset, (int)game.screen.Y, Color.Green);

            if (timer < 60)
            {
                alpha = 0;
            }
            else if (timer < 180)
            {
                int t = 120;
                offset = t - (timer - 60);
                // Text alpha ramps two steps per frame, from 15 at timer 60 to 253 at timer 179.
                alpha = (byte)(255 - offset * 2);
            }
            else
            {
                alpha = 255;
            }

            // The format pads to 15 digits with group separators, so 1234 shows as
            // 000,000,000,001,234, using the current culture's separator.
            str = "SCORE " + game.status.score.ToString("000,000,000,000,000");
            // Rotation 270 draws the labels vertically along columns near CenterX ± 316..348.
            game.mbFont.DrawStrings(game.CenterX + 316, 540, str, new Color(255, 255, 255, (int)alpha), 16, 270, 0.5f);
            str = "NEXT  " + game.status.ExtendScore.ToString("000,000,000,000,000");
            game.mbFont.DrawStrings(game.CenterX + 332, 540, str, new Color(255, 255, 255, (int)alpha), 16, 270, 0.5f);
            // BaseMultiple is held scaled by 10000; 12345 shows as 1.2345.
            str = "Base    " + (game.status.BaseMultiple * 0.0001f).ToString("######0.0000");
            game.mbFont.DrawStrings(game.CenterX - 316, 540, str, new Color(255, 255, 255, (int)alpha), 16, 270, 0.5f);
            str = "Rest  " + game.status.rest.ToString() + "/" + game.status.maxRest.ToString();
            // Right-aligned, so this string ends at its anchor instead of starting there.
            game.mbFont.DrawStringsRight(game.CenterX - 316, 40, str, new Color(255, 255, 255, (int)alpha), 16, 270, 0.5f);
            str = "Breaks  " + game.status.BreakCount.ToString();
            game.mbFont.DrawStrings(game.CenterX - 348, 540, str, new Color(255, 255, 255, (int)alpha), 16, 270, 0.5f);

            // LoopCount is zero-based, so the first loop shows as Loop 1.
            str = "Loop " + (game.status.LoopCount + 1).ToString();
            game.mbFont.DrawStrings(game.LeftTop + 8, 16, str, new Color(255, 255, 255, (int)alpha), 16, 0, 0.5f);
        }
    }
}
