/*
 * Keeps a pool of short-lived visual effects in MBObjectData slots, with modelNo −1 marking a free
 * slot; Game1 allocates 128 slots once and updates the pool every frame in every scene. The Regist
 * overloads claim the first free slot, dropping the effect if none is free, and set maxTimer as
 * its lifetime in updates. Update frees each effect when its timer reaches maxTimer and moves it
 * according to drawNo: 0 and 1 follow the player's position, while 2 and 3 drift as they
 * decelerate. Render draws every live effect in one additive batch, choosing texture, tint and
 * fade by drawNo.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MassBreakers
{
    /// <summary>
    /// マスモデル
    /// </summary>
    public class MBEffectSprite : GameBase
    {
        private Texture2D damage;
        private Texture2D ring;
        private Texture2D effect2;

        public MBEffectSprite(Game1 game)
            : base(game)
        {
            random = new Random();
        }

        public override void LoadContent()
        {
            damage = game.Content.Load<Texture2D>("damage");
            ring = game.Content.Load<Texture2D>("vc_ring");
            effect2 = game.Content.Load<Texture2D>("effect2");
        }

        protected MBObjectData[] effect;
        protected Random random;
        protected int maxCount;

        public void Initialize(int setMaxCount)
        {
            maxCount = setMaxCount;
            effect = new MBObjectData[maxCount];

            for (int i = 0; i < maxCount; i++)
            {
                effect[i] = new MBObjectData();
                effect[i].modelNo = -1;
            }
        }

        /// <summary>
        /// Registers an effect with drawNo 0, the damage sprite. The velocity is stored, but Update
        /// overwrites the position from the player on every frame.
        /// </summary>
        public void Regist(int modelNo, float x, float y, float z, float sx, float sy, float sz, int timer)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (effect[i].modelNo == -1)
                {
                    effect[i].Initialize();
                    effect[i].setPosition(x, y, z);
                    effect[i].setSpeed(sx, sy, sz);
                    effect[i].setAccel(0, 0, 0);
                    effect[i].modelNo = modelNo;
                    effect[i].drawNo = 0;
                    effect[i].maxTimer = timer;
                    break;
                }
            }
        }

        /// <summary>
        /// Gives the effect a random velocity in [−3, 3) on X and Y and an acceleration of
        /// −velocity/timer, so it slows linearly to a stop as its lifetime ends. Example: velocity
        /// (2, −1) with timer 20 gives acceleration (−0.1, 0.05). With timer 0, the division gives
        /// non-finite values, but Update frees the slot on its first step before they are used.
        /// </summary>
        public void Regist(int modelNo, int drawNo, float x, float y, float z, int timer)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (effect[i].modelNo == -1)
                {
                    effect[i].Initialize();
                    effect[i].setPosition(x, y, z);
                    effect[i].setSpeed((float)random.NextDouble() * 6.0f - 3.0f, (float)random.NextDouble() * 6.0f - 3.0f, 0);
                    effect[i].acc = -effect[i].spd / timer;
                    effect[i].modelNo = modelNo;
                    effect[i].drawNo = drawNo;
                    effect[i].maxTimer = timer;
                    break;
                }
            }
        }

        /// <summary>
        /// Launches along rot degrees at a random speed in [12, 24), decelerating to zero over
        /// timer updates in the same way. Because Update adds the acceleration before moving, the
        /// first step already covers the speed minus one step of deceleration.
        /// </summary>
        public void Regist(int modelNo, int drawNo, float x, float y, float z, float rot, int timer)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (effect[i].modelNo == -1)
                {
                    float radian = MathHelper.ToRadians(rot);
                    float speed = (float)random.NextDouble() * 12.0f + 12.0f;
                    effect[i].Initialize();
                    effect[i].setPosition(x, y, z);
                    effect[i].setSpeed((float)Math.Cos(radian) * speed, (float)Math.Sin(radian) * speed, 0);
                    effect[i].acc = -effect[i].spd / timer;
                    effect[i].modelNo = modelNo;
                    effect[i].drawNo = drawNo;
                    effect[i].maxTimer = timer;
                    break;
                }
            }
        }

        /// <summary>
        /// drawNo is not assigned here, so the value left by the slot's Initialize selects the
        /// behaviour in Update and Render.
        /// </summary>
        public void Regist(int modelNo, float x, float y, float z, float sx, float sy, float sz, float ax, float ay, float az, int timer)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (effect[i].modelNo == -1)
                {
                    effect[i].Initialize();
                    effect[i].setPosition(x, y, z);
                    effect[i].setSpeed(sx, sy, sz);
                    effect[i].setAccel(ax, ay, az);
                    effect[i].modelNo = modelNo;
                    effect[i].maxTimer = timer;
                    break;
                }
            }
        }

        public override void Update()
        {
            registCount = 0;
            for (int i = 0; i < maxCount; i++)
            {
                if (effect[i].modelNo != -1)
                {
                    // The timer is incremented before the check, so the slot is freed on the
                    // update where timer reaches maxTimer.
                    effect[i].timer++;
                    effect[i].sequence++;

                    if (effect[i].timer >= effect[i].maxTimer)
                    {
                        effect[i].modelNo = -1;
                        continue;
                    }

                    switch (effect[i].drawNo)
                    {
                        case 0:
                            // Cases 0 and 1 read game.mbPlayer, which Game1 creates only on
                            // entering the game scene, so these effects need a player to exist.
                            effect[i].pos.X = game.mbPlayer.posHero.X;
                            effect[i].pos.Y = game.mbPlayer.posHero.Y;
                            // The sound plays 30 updates before expiry, the same moment Render
                            // starts expanding and fading this effect.
                            if (effect[i].timer == effect[i].maxTimer - 30)
                            {
                                game.soundBank.PlayCue("crash04");
                            }
                            break;
                        case 1:
                            effect[i].pos.X = game.mbPlayer.posHero.X;
                            effect[i].pos.Y = game.mbPlayer.posHero.Y;
                            // rot grows by 3 per update and is passed to the draw call as the
                            // rotation.
                            effect[i].rot += 3;
                            break;
                        case 2:
                            // The acceleration is added before moving, so the velocity shrinks
                            // first.
                            effect[i].spd += effect[i].acc;
                            effect[i].pos += effect[i].spd;
                            effect[i].rot += 3;
                            break;
                        case 3:
                            effect[i].spd += effect[i].acc;
                            effect[i].pos += effect[i].spd;
                            effect[i].rot += 3;
                            break;
                    }
                    // The playfield bounds apply to every drawNo, including the effects that
                    // follow the player.
                    if (effect[i].pos.X < -32 || effect[i].pos.Y < -32 || effect[i].pos.X > 600 + 32 || effect[i].pos.Y > 600 + 32 )
                    {
                        effect[i].modelNo = -1;
                        continue;
                    }
                }
            }
        }

        public override void Render()
        {
            base.Render();

            int i;
            Vector2 pos = new Vector2();
            Vector2 origin = new Vector2();
            Rectangle rec = new Rectangle();
            // Additive blending makes overlapping effects brighten each other.
            batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            for (i = 0; i < maxCount; i++)
            {
                if (effect[i].modelNo != -1)
                {
                    switch (effect[i].drawNo)
                    {
                        case 0:
                            byte a;
                            float expand;
                            // For the last 30 updates, the sprite grows from scale 1 toward 2
                            // while its alpha falls from 255. Example: maxTimer 90 and timer 75
                            // give expand (75 − 90 + 30) / 30 + 1 = 1.5 and alpha 255 × 15 / 30 =
                            // 127 with integer division.
                            if (effect[i].timer < effect[i].maxTimer - 30)
                            {
                                expand = 1.0f;
                                a = 255;
                            }
                            else
                            {
                                expand = (effect[i].timer - effect[i].maxTimer + 30) / 30.0f + 1.0f;
                                a = (byte)(255 * (effect[i].maxTimer - effect[i].timer) / 30);
                            }
                            Color color = new Color(255, 255, 255, (int)a);
                            origin.X = 32;
                            origin.Y = 32;
                            // Eight 64-pixel frames sit in one row, each held for 3 updates and
                            // drawn around the cell center.
                            rec.X = (effect[i].sequence / 3) % 8 * 64;
                            rec.Y = 0;
                            rec.Width = 64;
                            rec.Height = 64;
                            pos.X = effect[i].pos.X + game.LeftTop;
                            pos.Y = effect[i].pos.Y;
                            batch.Draw(damage, pos, rec, color, 0, origin, expand, SpriteEffects.None, 0);
                            break;
                        case 1:
                            Color color2 = Color.White;
                            // The whole ring texture is drawn centered and rotated.
                            origin.X = ring.Width / 2;
                            origin.Y = ring.Height / 2;
                            rec.X = 0;
                            rec.Y = 0;
                            rec.Width = ring.Width;
                            rec.Height = ring.Height;
                            pos.X = effect[i].pos.X + game.LeftTop;
                            pos.Y = effect[i].pos.Y;
                            batch.Draw(ring, pos, rec, color2, effect[i].rot, origin, 1.0f, SpriteEffects.None, 0);
                            break;
                        case 2:
                            // Alpha falls linearly over the whole lifetime: maxTimer 20 and timer
                            // 5 give 255 × 15 / 20 = 191. drawFigure.Render gets the screen
                            // corners of a 32×32 box centered on the effect.
                            byte a2 = (byte)(255 * (effect[i].maxTimer - effect[i].timer) / effect[i].maxTimer);
                            Color color3 = new Color(0, 255, 0, (int)a2);
                            pos.X = effect[i].pos.X + game.LeftTop;
                            pos.Y = effect[i].pos.Y;
                            game.drawFigure.Render((int)effect[i].pos.X + game.LeftTop - 16, (int)effect[i].pos.Y - 16, (int)effect[i].pos.X + game.LeftTop + 16, (int)effect[i].pos.Y + 16, color3);
                            break;
                        case 3:
                            // The same linear fade is applied as a green tint to the whole effect2
                            // texture, drawn centered.
                            byte a3 = (byte)(255 * (effect[i].maxTimer - effect[i].timer) / effect[i].maxTimer);
                            Color color1 = new Color(0, 255, 0, (int)a3);
                            origin.X = effect2.Width / 2;
                            origin.Y = effect2.Height / 2;
                            rec.X = 0;
                            rec.Y = 0;
                            rec.Width = effect2.Width;
                            rec.Height = effect2.Height;
                            pos.X = effect[i].pos.X + game.LeftTop;
                            pos.Y = effect[i].pos.Y;
                            batch.Draw(effect2, pos, rec, color1, 0, origin, 1.0f, SpriteEffects.None, 0);
                            break;
                    }
                }
            }
            batch.End();
        }
    }
}
