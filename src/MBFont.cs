/*
 * Draws text from a bitmap font laid out as a 16-column grid of 32×32 glyph cells, indexed
 * directly by character code. Each of the three methods converts the rotation from degrees,
 * derives a per-character step along that direction and a per-line step at a right angle, and
 * issues one Draw per glyph inside its own Begin/End pair. The left, right and centered variants
 * differ only in where each line starts; the right and centered ones scan a whole line before
 * drawing it. LoadContent must run before any of them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MassBreakers
{
    public class MBFont : GameBase
    {
        /// <summary>
        /// Glyph atlas; the cell at column c % 16, row c / 16 holds character code c.
        /// </summary>
        protected Texture2D texFont;

        public MBFont(Game1 game)
            : base(game)
        {
        }

        public override void LoadContent()
        {
            texFont = game.Content.Load<Texture2D>("font");
        }

        public int DrawStrings(int x, int y, string str, Color color, float fontSize, float rot, float scale)
        {
            int i, j;
            int nLine = 0;
            Vector2 fLine = new Vector2();
            Vector2 fChar = new Vector2();
            Vector2 pos = new Vector2();
            pos.X = x;
            pos.Y = y;
            Vector2 pDef = new Vector2(pos.X, pos.Y);
            Rectangle r = new Rectangle();
            Vector2 orgPoint = new Vector2();
            // The origin is the cell's center, so each position is a glyph's center and rotation
            // turns the glyph in place.
            orgPoint.X = orgPoint.Y = 16;
            double radian = Math.PI * rot / 180.0;
            // Spacing comes from fontSize alone, while scale only sizes the glyph images, so the
            // two are independent. Example: rot 0 with fontSize 16 gives a step of (16, 0); rot
            // 270 gives about (0, -16), so the text reads upward.
            fChar.X = (float)Math.Cos(radian) * fontSize;
            fChar.Y = (float)Math.Sin(radian) * fontSize;
            // The line-feed direction is the character direction turned by 90 degrees; rot 0 gives
            // (0, fontSize).
            fLine.X = (float)Math.Cos(radian + Math.PI / 2) * fontSize;
            fLine.Y = (float)Math.Sin(radian + Math.PI / 2) * fontSize;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            for (i = 0; i < str.Length; i++)
            {
                if (str[i] != '\n')
                {
                    // Example: 'A' (65) maps to column 1, row 4, which is source (32, 128).
                    r.X = (str[i] % 16) * 32;
                    r.Y = (str[i] / 16) * 32;
                    r.Width = 32;
                    r.Height = 32;
                    batch.Draw(texFont, pDef, r, color, (float)radian, orgPoint, scale, SpriteEffects.None, 0.0f);
                    pDef += fChar;
                }
                else
                {
                    // Each newline restarts at the anchor and then steps nLine line heights away
                    // from it.
                    nLine++;
                    pDef = pos;
                    for (j = 0; j < nLine; j++)
                    {
                        pDef += fLine;
                    }
                }
            }

            batch.End();

            // Returns str.Length.
            return i;
        }

        public int DrawStringsRight(int x, int y, string str, Color color, float fontSize, float rot, float scale)
        {
            int i, j;
            int nLine = 0;
            int currLine = 0;
            Vector2 fLine = new Vector2();
            Vector2 fChar = new Vector2();
            Vector2 pos = new Vector2();
            pos.X = x;
            pos.Y = y;
            Vector2 pDef = new Vector2(pos.X, pos.Y);
            Rectangle r = new Rectangle();
            Vector2 orgPoint = new Vector2();
            orgPoint.X = orgPoint.Y = 16;
            double radian = Math.PI * rot / 180.0;
            fChar.X = (float)Math.Cos(radian) * fontSize;
            fChar.Y = (float)Math.Sin(radian) * fontSize;
            fLine.X = (float)Math.Cos(radian + Math.PI / 2) * fontSize;
            fLine.Y = (float)Math.Sin(radian + Math.PI / 2) * fontSize;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Loops one past the end so the last line, which has no trailing newline, is flushed
            // by the i == str.Length case.
            for (i = 0; i <= str.Length; i++)
            {
                if (i == str.Length || str[i] == '\n')
                {
                    for (j = currLine; j < i; j++)
                    {
                        r.X = (str[j] % 16) * 32;
                        r.Y = (str[j] / 16) * 32;
                        r.Width = 32;
                        r.Height = 32;
                        batch.Draw(texFont, pDef, r, color, (float)radian, orgPoint, scale, SpriteEffects.None, 0.0f);
                        pDef += fChar;
                    }
                    nLine++;
                    pDef = pos;
                    for (j = 0; j < nLine; j++)
                    {
                        pDef += fLine;
                    }
                    currLine = i + 1;
                }
                else
                {
                    // Each character moves the line start back one step, so a line of n characters
                    // starts n steps before the anchor. Example: "AB" at x with step 16 puts glyph
                    // centers at x-32 and x-16, so the last glyph sits one step before the anchor.
                    pDef -= fChar;
                }
            }

            batch.End();

            // Returns str.Length + 1 because the loop runs one past the end.
            return i;
        }

        public int DrawStringsCenter(int x, int y, string str, Color color, float fontSize, float rot, float scale)
        {
            int i, j;
            int nLine = 0;
            int currLine = 0;
            Vector2 fLine = new Vector2();
            Vector2 fChar = new Vector2();
            Vector2 pos = new Vector2();
            pos.X = x;
            pos.Y = y;
            Vector2 pDef = new Vector2(pos.X, pos.Y);
            Rectangle r = new Rectangle();
            Vector2 orgPoint = new Vector2();
            orgPoint.X = orgPoint.Y = 16;
            double radian = Math.PI * rot / 180.0;
            fChar.X = (float)Math.Cos(radian) * fontSize;
            fChar.Y = (float)Math.Sin(radian) * fontSize;
            fLine.X = (float)Math.Cos(radian + Math.PI / 2) * fontSize;
            fLine.Y = (float)Math.Sin(radian + Math.PI / 2) * fontSize;
            // Running total of the current line's advance; it is reset after each line is drawn.
            Vector2 lineSize = new Vector2(0, 0);

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            for (i = 0; i <= str.Length; i++)
            {
                if (i == str.Length || str[i] == '\n')
                {
                    // Shifts the start back by half the line's total advance. The cast binds
                    // before the division, so each component is truncated to int and then halved
                    // with integer division. Example: "AB" at rot 0 with fontSize 16 has lineSize
                    // (32, 0), which moves the start 16 left and puts the centers at x-16 and x.
                    pDef.X = pDef.X - (int)lineSize.X / 2;
                    pDef.Y = pDef.Y - (int)lineSize.Y / 2;
                    for (j = currLine; j < i; j++)
                    {
                        r.X = (str[j] % 16) * 32;
                        r.Y = (str[j] / 16) * 32;
                        r.Width = 32;
                        r.Height = 32;
                        batch.Draw(texFont, pDef, r, color, (float)radian, orgPoint, scale, SpriteEffects.None, 0.0f);
                        pDef += fChar;
                    }
                    nLine++;
                    // The next line begins again from the anchor, nLine line steps away.
                    pDef = pos;
                    for (j = 0; j < nLine; j++)
                    {
                        pDef += fLine;
                    }
                    currLine = i + 1;
                    lineSize.X = 0;
                    lineSize.Y = 0;
                }
                else
                {
                    lineSize += fChar;
                }
            }

            batch.End();

            return i;
        }
    }
}
