/*
 * Runs a fixed pool of player bullets. Regist places a bullet in the first slot whose modelNo is
 * -1. Update moves each live bullet and frees it when it leaves the play box or hits an enemy, and
 * Render draws the live bullets with additive blending. Initialize(int) must run first to allocate
 * the pool, and LoadContent must run before Render, because the source rectangle is taken from the
 * texture size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MassBreakers
{
    public class MBMyBullet : GameBase
    {
        protected Texture2D bullet;
        protected MBObjectData[] modelBullet;
        protected Random random;
        protected int maxCount;
        public MBMyBullet(Game1 game)
            : base(game)
        {
            random = new Random();
        }
        public override void LoadContent()
        {
            bullet = game.Content.Load<Texture2D>("shot");
        }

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

        public void Initialize()
        {
            for (int i = 0; i < maxCount; i++)
            {
                modelBullet[i].Initialize();
            }
        }

        /// <summary>
        /// When every slot is in use the bullet is dropped with no signal. The other overload
        /// differs only in setting a non-zero acceleration.
        /// </summary>
        public void Regist(float x, float y, float z, float sx, float sy, float sz, int modelNo)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo == -1)
                {
                    modelBullet[i].setPosition(x, y, z);
                    modelBullet[i].setSpeed(sx, sy, sz);
                    modelBullet[i].setAccel(0f, 0f, 0f);
                    modelBullet[i].modelNo = modelNo;
                    modelBullet[i].timer = 0;
                    break;
                }
            }
            return;
        }
        public void Regist(float x, float y, float z, float sx, float sy, float sz, float ax, float ay, float az, int modelNo)
        {
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo == -1)
                {
                    modelBullet[i].setPosition(x, y, z);
                    modelBullet[i].setSpeed(sx, sy, sz);
                    modelBullet[i].setAccel(ax, ay, az);
                    modelBullet[i].modelNo = modelNo;
                    modelBullet[i].timer = 0;
                    break;
                }
            }
            return;
        }

        public void Update(GameTime gameTime)
        {
            int i;
            registCount = 0;

            for (i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo != -1)
                {
                    // Speed takes the acceleration before position takes the speed, so an
                    // accelerating bullet already moves at its new speed this frame.
                    modelBullet[i].spd += modelBullet[i].acc;
                    modelBullet[i].pos += modelBullet[i].spd;
                    // Bullets outside the -32..632 box are freed before the hit test, so they
                    // never damage enemies.
                    if (modelBullet[i].pos.X < -32 || modelBullet[i].pos.Y < -32 ||
                        modelBullet[i].pos.X > 632 || modelBullet[i].pos.Y > 632)
                    {
                        modelBullet[i].modelNo = -1;
                        continue;
                    }

                    // CheckHit damages every enemy within 16 pixels, so one bullet can hit several
                    // overlapping enemies before it is freed.
                    if (game.mbEnemy.CheckHit(modelBullet[i].pos))
                    {
                        modelBullet[i].modelNo = -1;
                    }
                    // The counters still step on the frame a hit frees the bullet. Regist later
                    // resets timer but not sequence.
                    modelBullet[i].timer++;
                    modelBullet[i].sequence++;
                }
            }

        }

        public void Render(GameTime gameTime)
        {
            base.Render();
            Vector2 pos;
            pos = new Vector2();

            Vector2 origin;
            origin = new Vector2();
            // The origin (15,16) is the texture point placed on the bullet position and the centre
            // of rotation by rot.
            origin.X = 15;
            origin.Y = 16;

            Rectangle sl;
            sl = new Rectangle();
            sl.X = sl.Y = 0;
            sl.Width = bullet.Width;
            sl.Height = bullet.Height;
            Color color = Color.White;
            batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            for (int i = 0; i < maxCount; i++)
            {
                if (modelBullet[i].modelNo >= 0)
                {
                    // Only X is shifted by game.LeftTop, as in the enemy drawing, so bullets and
                    // enemies share one play-area coordinate space.
                    pos.X = modelBullet[i].pos.X + game.LeftTop;
                    pos.Y = modelBullet[i].pos.Y;

                    batch.Draw(bullet, pos, sl, color, modelBullet[i].rot, origin, 1, SpriteEffects.None, 0);
                }
            }

            batch.End();

        }

    }
}
