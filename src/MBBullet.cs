/*
 * Keeps a fixed pool of enemy bullets in MBObjectData slots, where modelNo −1 marks a free slot.
 * Initialize(int) allocates the pool and must run first; the parameterless Initialize resets the
 * slots on each game start. The Regist methods claim the first free slot. Update moves each live
 * bullet by its model, frees those that leave the playfield and tests the rest against the player.
 * Render draws them offset by game.LeftTop, in a 600×600 playfield space.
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
    public class MBBullet : GameBase
    {
        protected Texture2D bullet;

        /// <summary>
        /// Number of bullets drawn in the last Render call.
        /// </summary>
        public int drawCount;

        public MBBullet(Game1 game)
            : base(game)
        {
            drawCount = 0;
        }

        protected MBObjectData[] modelBullet;
        protected int maxCount;

        /// <summary>
        /// Claims the first free slot for a bullet with constant velocity; when every slot is in
        /// use, the bullet is dropped without notice. The sprite angle comes from the velocity: sx
        /// 3, sy 3 gives radian π/4 and degree 45. With sx 0, the angle is π/2 when sy is positive
        /// and 3π/2 otherwise, so a zero velocity also gets 3π/2.
        /// </summary>
        public void Regist(int modelNo, int drawNo, float x, float y, float z, float sx, float sy, float sz)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo == -1)
                {
                    modelBullet[i].setPosition(x, y, z);
                    modelBullet[i].setSpeed(sx, sy, sz);
                    modelBullet[i].setAccel(0, 0, 0);
                    modelBullet[i].modelNo = modelNo;
                    modelBullet[i].drawNo = drawNo;
                    modelBullet[i].timer = 0;

                    if (sx == 0)
                    {
                        if (sy > 0)
                        {
                            modelBullet[i].radian = Math.PI / 2;
                        }
                        else
                        {
                            modelBullet[i].radian = Math.PI * 3 / 2;
                        }
                    }
                    else
                    {
                        modelBullet[i].radian = (float)Math.Atan2(sy, sx);
                    }
                    modelBullet[i].degree = MathHelper.ToDegrees((float)modelBullet[i].radian);
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same slot search as the first overload but keeps the given acceleration. With
        /// sx 0, the angle is π/2 for positive sy and −π/2 otherwise.
        /// </summary>
        public void Regist(int modelNo, int drawNo, float x, float y, float z, float sx, float sy, float sz, float ax, float ay, float az)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo == -1)
                {
                    modelBullet[i].setPosition(x, y, z);
                    modelBullet[i].setSpeed(sx, sy, sz);
                    modelBullet[i].setAccel(ax, ay, az);

                    if (sx == 0)
                    {
                        if (sy > 0)
                        {
                            modelBullet[i].radian = Math.PI / 2;
                        }
                        else
                        {
                            modelBullet[i].radian = -Math.PI / 2;
                        }
                    }
                    else
                    {
                        modelBullet[i].radian = (float)Math.Atan2(sy, sx);
                    }
                    modelBullet[i].degree = MathHelper.ToDegrees((float)modelBullet[i].radian);
                    modelBullet[i].modelNo = modelNo;
                    modelBullet[i].drawNo = drawNo;
                    modelBullet[i].timer = 0;
                    break;
                }
            }
        }

        /// <summary>
        /// Registers a bullet by angle: rot is in degrees, and spd and accel are magnitudes along
        /// that angle, decomposed into the spd and acc vectors. Example: rot 90, spd 2 and accel
        /// 0.1 give radian π/2, a velocity of about (0, 2) and an acceleration of about (0, 0.1).
        /// Both the scalars and the vectors are stored, so either update model can use the slot.
        /// </summary>
        public void RegistDegree(int modelNo, int drawNo, float x, float y, float z, float rot, float spd, float accel)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo == -1)
                {
                    modelBullet[i].setPosition(x, y, z);
                    modelBullet[i].speed = spd;
                    modelBullet[i].accel = accel;
                    modelBullet[i].degree = rot;
                    modelBullet[i].rot = rot;
                    modelBullet[i].radian = MathHelper.ToRadians(rot);
                    modelBullet[i].modelNo = modelNo;
                    modelBullet[i].drawNo = drawNo;
                    modelBullet[i].timer = 0;

                    float cos = (float)Math.Cos(modelBullet[i].radian);
                    float sin = (float)Math.Sin(modelBullet[i].radian);
                    modelBullet[i].spd.X = modelBullet[i].speed * cos;
                    modelBullet[i].spd.Y = modelBullet[i].speed * sin;
                    modelBullet[i].acc.X = modelBullet[i].accel * cos;
                    modelBullet[i].acc.Y = modelBullet[i].accel * sin;

                    break;
                }
            }
        }

        public override void LoadContent()
        {
            bullet = game.Content.Load<Texture2D>("enemyshot");
        }

        /// <summary>
        /// Replaces the whole pool, so any live bullets are discarded and every slot starts free.
        /// </summary>
        public void Initialize(int setMaxCount)
        {
            maxCount = setMaxCount;
            modelBullet = new MBObjectData[maxCount];

            for (int i = 0; i < maxCount; i++)
            {
                modelBullet[i] = new MBObjectData();
                modelBullet[i].modelNo = -1;
            }
        }

        /// <summary>
        /// Requires Initialize(int) to have allocated the array already.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < maxCount; i++)
            {
                modelBullet[i].Initialize();
            }
        }

        public void Update(GameTime gameTime)
        {
            int i;
            bool flag = false;

            registCount = 0;

            for (i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo != -1)
                {
                    switch (modelBullet[i].modelNo)
                    {
                        // Model 0 integrates vectors: acceleration into velocity, then velocity
                        // into position.
                        case 0:
                            modelBullet[i].spd += modelBullet[i].acc;
                            modelBullet[i].pos += modelBullet[i].spd;
                            // Bullets more than 32 pixels outside the 600×600 playfield are freed
                            // and skip the hit test and the counters.
                            if (modelBullet[i].pos.X < -32 || modelBullet[i].pos.Y < -32 || modelBullet[i].pos.X > 600 + 32 || modelBullet[i].pos.Y > 600 + 32)
                            {
                                modelBullet[i].modelNo = -1;
                                continue;
                            }
                            break;
                        // Model 1 keeps a fixed heading and changes only the scalar speed. Because
                        // of the absolute value, a speed that turns negative moves the bullet
                        // forward again. Example: speed 1 with accel −0.5 moves by 0.5, then 0,
                        // then 0.5 again once speed reaches −0.5.
                        case 1:
                            modelBullet[i].speed += modelBullet[i].accel;
                            modelBullet[i].spd.X = Math.Abs(modelBullet[i].speed) * (float)Math.Cos(modelBullet[i].radian);
                            modelBullet[i].spd.Y = Math.Abs(modelBullet[i].speed) * (float)Math.Sin(modelBullet[i].radian);
                            modelBullet[i].pos += modelBullet[i].spd;
                            if (modelBullet[i].pos.X < -32 || modelBullet[i].pos.Y < -32 || modelBullet[i].pos.X > 600 + 32 || modelBullet[i].pos.Y > 600 + 32)
                            {
                                modelBullet[i].modelNo = -1;
                                continue;
                            }
                            break;
                    }


                    // A modelNo other than 0 or 1 is not moved but is still hit-tested. A hit only
                    // sets flag, so the damage cue below plays at most once per Update however
                    // many bullets hit. This reads game.mbPlayer, which Game1 creates before this
                    // object when entering the game scene.
                    if (game.mbPlayer.CheckHit(modelBullet[i].pos))
                    {
                        flag = true;
                    }

                    modelBullet[i].timer++;
                    modelBullet[i].sequence++;
                }
            }

            if (flag)
            {
                game.soundBank.PlayCue("mydamage");
            }
        }

        public void Render(GameTime gameTime)
        {
            base.Render();

            Vector2 pos = new Vector2();
            Vector2 origin = new Vector2();
            // Rotation is about the center of the 32×32 cell. The angle is the radian stored at
            // registration, which model 0 leaves unchanged while moving.
            origin.X = origin.Y = 16;
            Rectangle rec = new Rectangle();
            Color color = Color.White;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            drawCount = 0;
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo >= 0)
                {
                    // Each row has four 32-pixel animation frames, each shown for 16 updates, and
                    // drawNo picks the row. Example: sequence 40 gives frame 2 and rec.X 64, and
                    // drawNo 3 gives rec.Y 96.
                    int a = modelBullet[i].sequence / 16;

                    // Only X gets the LeftTop offset; playfield Y maps directly to screen Y.
                    pos.X = modelBullet[i].pos.X + game.LeftTop;
                    pos.Y = modelBullet[i].pos.Y;

                    rec.X = (a % 4) * 32;
                    rec.Y = (modelBullet[i].drawNo * 32);
                    rec.Width = 32;
                    rec.Height = 32;

                    batch.Draw(bullet, pos, rec, color, (float)modelBullet[i].radian, origin, 1.0f, SpriteEffects.None, 0);
                    drawCount++;
                }
            }

            batch.End();
        }
    }

}
