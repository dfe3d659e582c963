/*
 * Schedules enemy waves from a frame counter and draws the loop and game-over banners. Update runs
 * one 1800-frame cycle in which four 400-frame phases each register a different enemy kind through
 * game.mbEnemy. The cycle then restarts and LoopCount rises, which shortens the spawn intervals. A
 * timer of 100000 or more, set through settimer, runs the game-over sequence instead, which hands
 * control to the title after 500 frames. Render reads the same counter for both banners.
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
    public class MBStage : GameBase
    {
        public MBStage(Game1 game)
            : base(game)
        {
        }

        public void Initialize()
        {
            timer = 0;
            sequence = 0;
        }

        public int gettimer()
        {
            return timer;
        }

        public void settimer(int setTimer)
        {
            timer = setTimer;
        }

        public override void Update()
        {
            // Phase 1 (frames 0..399) registers at a random x in 100..499 along the top edge.
            if (timer < 400)
            {
                // The spawn interval shrinks as loops pass: 30 frames at loop 0, 25 at LoopCount
                // 10, and 10 from LoopCount 40 on.
                if (timer % (30 - Math.Min(20, game.status.LoopCount / 2)) == 0)
                {
                    game.mbEnemy.Regist(3, 0, game.random.Next(400) + 100, 0.0f, 0.0f, 0.0f, 10.0f, 0.0f);
                }
            }
            else if (timer < 800)
            {
                // This phase divides by 5, so its interval tightens more slowly: 28 frames at
                // LoopCount 10, and the floor of 10 is reached at 100.
                if (timer % (30 - Math.Min(20, game.status.LoopCount / 5)) == 0)
                {
                    float x, y;

                    // n picks an edge: 0..249 gives the left edge at y 50..299, 250..749 the top
                    // edge at x 50..549, and 750..999 the right edge (x 600) at y 50..299.
                    int n = game.random.Next(1000);
                    if (n < 250)
                    {
                        x = 0.0f;
                        y = n + 50.0f;
                    }
                    else if (n < 750)
                    {
                        x = n - 250 + 50.0f;
                        y = 0.0f;
                    }
                    else
                    {
                        x = 600.0f;
                        y = n - 750 + 50.0f;
                    }

                    Vector3 player;
                    player.X = player.Y = 300.0f;
                    player.Z = 0.0f;
                    Vector3 pos;
                    pos.X = x;
                    pos.Y = y;
                    pos.Z = 0.0f;
                    // The value aim2 returns toward (300, 300) is used as a radian angle and
                    // turned into a unit direction for Regist.
                    float radian = (float)aim2(pos, player);
                    float dx = (float)Math.Cos(radian);
                    float dy = (float)Math.Sin(radian);

                    game.mbEnemy.Regist(0, 1, x, y, 0.0f, dx, dy, 0.0f);
                }
            }
            else if (timer < 1200)
            {
                if (timer % (30 - Math.Min(20, game.status.LoopCount / 2)) == 0)
                {
                    game.mbEnemy.Regist(1, 2, game.random.Next(400) + 100, 0.0f, 0.0f, 0.0f, 5.0f, 0.0f);
                }
            }
            else if (timer < 1600)
            {
                if (timer % (30 - Math.Min(20, game.status.LoopCount / 2)) == 0)
                {
                    float x = game.random.Next(400) + 100;
                    float x2;

                    // The second point lies 150 units toward the middle, so x2 stays within
                    // 100..499: x 100 gives 250, and x 300 gives 150.
                    if (x < 300) x2 = x + 150.0f;
                    else x2 = x - 150.0f;

                    game.mbEnemy.Regist(2, 3, x, 600.0f, 0.0f, 0.0f, 0.0f, 0.0f, x2, 150.0f, 0.0f);
                }
            }
            else if (timer >= 1800)
            {
                // Frames 1600..1799 spawn nothing. At 1800 a normal cycle restarts from 0; because
                // this method resets at 1800, it never counts into the 100000 range by itself.
                if (timer < 100000)
                {
                    timer = 0;
                    game.status.LoopCount++;
                }
                else if (timer >= 100500)
                {
                    // After the 500-frame game-over banner, control passes to the title; timer
                    // keeps counting.
                    game.nextClass = (int)CLASS_CODE.TitleClass;
                }
            }

            timer++;
            sequence++;
        }
        public override void Render()
        {
            base.Render();

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            float fontSize;
            // The loop banner fades in over frames 0..29, holds until 89 and fades out by 119. The
            // font size runs 0→32→48→64 across those three phases.
            if (timer < 120)
            {
                byte alpha;
                if (timer < 30)
                {
                    // Example: timer 15 gives alpha 127 and a font size of 16.
                    alpha = (byte)(timer * 255 / 30);
                    fontSize = 32 * timer / 30f;
                }
                else if (timer < 90)
                {
                    alpha = 255;
                    fontSize = 16 * (timer - 30) / 60f + 32;
                }
                else
                {
                    alpha = (byte)((120 - timer) * 255 / 30);
                    fontSize = 16 * (timer - 90) / 30f + 48;
                }
                Color color = new Color(255, 255, 255, (int)alpha);

                string msg = "Loop " + (game.status.LoopCount + 1);
                game.mbFont.DrawStringsCenter(game.LeftTop + 300, 200, msg, color, fontSize, 0.0f, 1);
            }
            else if (timer >= 100000 && timer < 100500)
            {
                byte alpha;
                int back = 0;
                // Game-over frames counted from 0: fade in over 0..29, hold over 30..429, fade out
                // over 430..499.
                int t2 = timer - 100000;
                if (t2 < 30)
                {
                    alpha = (byte)(t2 * 255 / 30);
                    fontSize = 32 * t2 / 30f;
                    // back widens the red band, which spans y 150-back to 250+back. It shrinks
                    // from 30 to 0 while the banner fades in and grows to 69 while it fades out.
                    // Example: t2 15 gives a band from 135 to 265.
                    back = 30 - t2;
                }
                else if (t2 < 430)
                {
                    alpha = 255;
                    fontSize = 16 * (t2 - 30) / 400f + 32;
                    back = 0;
                }
                else
                {
                    // Alpha falls from 255 at t2 430 to 3 at t2 499.
                    alpha = (byte)((500 - t2) * 255 / 70);
                    fontSize = 16 * (t2 - 430) / 70f + 48;
                    back = t2 - 430;
                }
                Color color = new Color(255, 255, 255, (int)alpha);
                Color backColor = new Color(255, 0, 0, (int)alpha);

                game.drawFigure.Render(0, 150-back, game.graphics.PreferredBackBufferWidth, 250+back, backColor);
                game.mbFont.DrawStringsCenter(game.LeftTop + 300, 200, "GAME OVER", color, fontSize, 0.0f, 1);
            }

            batch.End();
        }
    }
}
