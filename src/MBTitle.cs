/*
 * Runs the title screen as a state machine driven by timer. Frames 0..29 zoom and fade the title
 * image in. From frame 30 the A input is polled, and a press jumps timer to 9999 and plays a cue.
 * Frames 10000..10029 zoom the image out, and at 10030 Update selects the game class and sets
 * EndFlag. Render takes the image scale, alpha and prompt style from the same timer.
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
    public class MBTitle : GameBase
    {
        public Texture2D titleBG;

        public MBTitle(Game1 game)
            : base(game)
        {
        }

        public void Initialize()
        {
            timer = 0;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            titleBG = game.Content.Load<Texture2D>("titleBG");
        }

        public override void Update()
        {
            // Input is ignored for the first 30 frames, so the intro plays out first.
            if (timer >= 30)
            {
                if (timer < 10000)
                {
                    if (game.gameInput.IsA())
                    {
                        // Jumps to the outro; the increment below brings timer to 10000 on this
                        // same frame.
                        timer = 9999;
                        game.soundBank.PlayCue("device2");
                    }
                }
                else if (timer >= 10030)
                {
                    game.nextClass = (int)CLASS_CODE.GameClass;
                    EndFlag = true;
                }
            }
            timer++;
            sequence++;
        }

        public override void Render()
        {
            base.Render();

            Vector2 pos = new Vector2();
            pos.X = game.CenterX + 120;
            pos.Y = 480;

            Vector2 orgPoint = new Vector2();
            // The origin is the image center, so pos is that center and zooming grows the image in
            // place.
            orgPoint.X = titleBG.Width / 2;
            orgPoint.Y = titleBG.Height / 2;
            float scale = 3.0f / 4.0f;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            if (timer < 30)
            {
                float f;
                f = (30 - timer);
                f *= f;
                // Zoom-in: the extra scale is (30 - timer)² × 0.0005, which is 0.45 at timer 0
                // (scale 1.2) and eases to 0.0005 at timer 29.
                scale += f * 0.0005f;
                // Alpha rises 8 per frame, from 15 at timer 0 to 247 at timer 29.
                byte alpha = (byte)(255 - (30 - timer) * 8);
                batch.Draw(titleBG, pos, null, new Color(255, 255, 255, (int)alpha), 0.0f, orgPoint, scale, SpriteEffects.None, 0.0f);
                game.mbFont.DrawStringsRight(game.CenterX+300, 520, "Copyright(c)2008 Sample Author.\nSAMPLE STUDIO", Color.White, 15, 0, 0.5f);
            }
            else if (timer < 10000)
            {
                batch.Draw(titleBG, pos, null, Color.White, 0.0f, orgPoint, scale, SpriteEffects.None, 0.0f);
                game.mbFont.DrawStringsRight(game.CenterX+300, 520, "Copyright(c)2008 Sample Author.\nSAMPLE STUDIO", Color.White, 15, 0, 0.5f);
            }
            else if (timer < 10030)
            {
                float f;
                f = (timer - 10000);
                f *= f;
                // The zoom-out mirrors the intro: scale grows from 0.75 to about 1.17 at timer
                // 10029.
                scale += f * 0.0005f;
                byte alpha = (byte)(255 - (timer-10030) * 8);
                batch.Draw(titleBG, pos, null,  new Color(255, 255, 255, (int)alpha), 0.0f, orgPoint, scale, SpriteEffects.None, 0.0f);
                game.mbFont.DrawStringsRight(game.CenterX + 300, 520, "Copyright(c)2008 Sample Author.\nSAMPLE STUDIO", new Color(255, 255, 255, (int)alpha), 15, 0, 0.5f);
            }
            if (timer < 10000)
            {
                // A triangle-wave pulse with a 30-frame period: alpha is 255 when sequence % 30 is
                // 0 and 127 when it is 15.
                byte alpha = (byte)((Math.Abs(sequence%30-15)+15) * 255 / 30);
                game.mbFont.DrawStrings(game.CenterX-280, 120, "Push Z Key or A Button", new Color(255, 255, 255, (int)alpha), 15, 0, 0.5f);
            }
            else if (timer < 10030)
            {
                byte alpha;
                // After a press the prompt flashes, at full brightness every third frame and dim
                // otherwise.
                if ((sequence % 3) == 0)
                    alpha = 255;
                else
                    alpha = 63;
                game.mbFont.DrawStrings(game.CenterX-280, 120, "Push Z Key or A Button", new Color(255, 255, 255, (int)alpha), 15, 0, 0.5f);
            }
            else if (timer < 10060)
            {
                byte alpha = (byte)(255 - (timer - 10030) * 8);
                game.mbFont.DrawStrings(game.CenterX - 280, 120, "Push Z Key or A Button", new Color(255, 255, 255, (int)alpha), 15, 0, 0.5f);
            }
            batch.End();
        }
    }
}
