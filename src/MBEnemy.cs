/*
 * Manages a fixed pool of enemies: it spawns them into free slots, runs one of four movement and
 * firing patterns per enemy each frame, handles bullet hits and kills, and draws each one from a
 * sprite sheet. CheckHit only lowers Life; Update later frees enemies whose Life has reached zero,
 * updates the status counters and awards score for that frame's kills. modelNo picks the behaviour
 * in Update, while drawNo separately picks the sprite in Render. Bullet count, spread and fire
 * rate grow with game.status.LoopCount. Initialize(int) must run first, because it allocates the
 * pool.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MassBreakers
{
    public class MBEnemy : GameBase
    {
        /// <summary>
        /// Enemy pool, whose length is stored in ObjectMax. A slot is free when its modelNo is -1.
        /// </summary>
        protected MBObjectData[] enemyObj;
        protected int ObjectMax;
        Texture2D enemy_propeller;
        Texture2D enemy_angel;
        Texture2D enemy_bee;
        Texture2D enemy_gobrin;

        Microsoft.Xna.Framework.Audio.Cue cueShot;

        public MBEnemy(Game1 game)
            : base(game)
        { }
        public override void LoadContent()
        {
            enemy_propeller = game.Content.Load<Texture2D>("zako01");
            enemy_angel = game.Content.Load<Texture2D>("zako02");
            enemy_bee = game.Content.Load<Texture2D>("bee");
            enemy_gobrin = game.Content.Load<Texture2D>("gobrin");

            base.LoadContent();
        }
        /// <summary>
        /// Allocates the pool and marks every slot free, so calling it again discards all live
        /// enemies. The sound cue is fetched here, so game.soundBank must already be available.
        /// </summary>
        public void Initialize(int setMaxObject)
        {
            enemyObj = new MBObjectData[setMaxObject];
            for (int i = 0; i < setMaxObject; i++)
            {
                enemyObj[i] = new MBObjectData();
                enemyObj[i].modelNo = -1;
            }
            cueShot = game.soundBank.GetCue("enemy_shot");
            ObjectMax = setMaxObject;
        }

        /// <summary>
        /// Resets each existing slot through MBObjectData.Initialize. It needs the pool from
        /// Initialize(int) and does not resize it.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < ObjectMax; i++)
            {
                enemyObj[i].Initialize();
            }
        }

        /// <summary>
        /// Spawns into the first free slot with zero acceleration and 6 Life. When every slot is
        /// taken the request is dropped silently, and the return value is 0 either way, so callers
        /// cannot tell the difference.
        /// </summary>
        public int Regist(int modelNo, int drawNo, float x, float y, float z, float sx, float sy, float sz)
        {
            for (int i = 0; i < ObjectMax; i++)
            {
                if (enemyObj[i].modelNo == -1)
                {
                    enemyObj[i].modelNo = modelNo;
                    enemyObj[i].drawNo = drawNo;
                    enemyObj[i].pos.X = x;
                    enemyObj[i].pos.Y = y;
                    enemyObj[i].pos.Z = z;
                    enemyObj[i].spd.X = sx;
                    enemyObj[i].spd.Y = sy;
                    enemyObj[i].spd.Z = sz;
                    enemyObj[i].acc.X = 0f;
                    enemyObj[i].acc.Y = 0f;
                    enemyObj[i].acc.Z = 0f;
                    enemyObj[i].timer = 0;
                    enemyObj[i].Life = 6;
                    break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same as the other overload, but it also sets acc. The bee pattern (modelNo 2) reads
        /// acc.X and acc.Y as the point it glides to, so a bee spawned through the first overload
        /// heads toward (0,0).
        /// </summary>
        public int Regist(int modelNo, int drawNo, float x, float y, float z, float sx, float sy, float sz, float ax, float ay, float az)
        {
            for (int i = 0; i < ObjectMax; i++)
            {
                if (enemyObj[i].modelNo == -1)
                {
                    enemyObj[i].modelNo = modelNo;
                    enemyObj[i].drawNo = drawNo;
                    enemyObj[i].pos.X = x;
                    enemyObj[i].pos.Y = y;
                    enemyObj[i].pos.Z = z;
                    enemyObj[i].spd.X = sx;
                    enemyObj[i].spd.Y = sy;
                    enemyObj[i].spd.Z = sz;
                    enemyObj[i].acc.X = ax;
                    enemyObj[i].acc.Y = ay;
                    enemyObj[i].acc.Z = az;
                    enemyObj[i].timer = 0;
                    enemyObj[i].Life = 6;
                    break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Tests a point against every live enemy using X and Y only; a squared distance under 256
        /// means closer than 16 pixels. Every enemy in range loses one Life and spawns a hit
        /// effect, so one call can damage several overlapping enemies. Life can drop below zero,
        /// and the enemy is removed only in Update.
        /// </summary>
        public bool CheckHit(Vector3 pos)
        {
            bool isHit = false;
            for (int i = 0; i < ObjectMax; i++)
            {
                if (enemyObj[i].modelNo != -1)
                {
                    float dx = pos.X - enemyObj[i].pos.X;
                    float dy = pos.Y - enemyObj[i].pos.Y;
                    if (dx * dx + dy * dy < 256f)
                    {
                        enemyObj[i].Life--;
                        isHit = true;
                        game.status.AddScore(game.enemyBullet.drawCount);
                        // The effect angle is random between 60 and 120, from NextDouble*60 - 30 +
                        // 90.
                        game.effectSprite.Regist(3, 3, enemyObj[i].pos.X, enemyObj[i].pos.Y, 0f, (float)game.random.NextDouble() * 60f - 30f + 90f, 30);
                    }
                }
            }
            return isHit;
        }

        public override void Update()
        {
            int i, j, k;
            // Shot and scoreCount gather results across the whole pool, so the firing sound plays
            // at most once and score is added once per frame.
            bool Shot = false;
            int scoreCount = 0;

            for (i = 0; i < ObjectMax; i++)
            {
                if (enemyObj[i].modelNo != -1)
                {
                    // Dead enemies are freed here rather than in CheckHit, so an enemy hit down to
                    // zero keeps its slot until this pass.
                    if (enemyObj[i].Life <= 0)
                    {
                        enemyObj[i].modelNo = -1;
                        game.status.BreakCount++;
                        // Each kill raises BaseMultiple by 125 times the current rest, and nothing
                        // here resets it, so later kills are worth more. With rest 3, the first
                        // kill lifts it from 0 to 375.
                        game.status.BaseMultiple += (int)(100 * 1.25) * game.status.rest;
                        scoreCount++;
                        for (j = 0; j < 4; j++)
                        {
                            game.effectSprite.Regist(0, 2, enemyObj[i].pos.X, enemyObj[i].pos.Y, enemyObj[i].pos.Z, 30);
                        }
                    }
                    else {

                        // Both counters step before the switch, so a new enemy sees timer 1 on its
                        // first update.
                        enemyObj[i].timer++;
                        enemyObj[i].sequence++;

                        //プロペラ
                        float radian; int shotCount; float degree_;
                        // エンジェル
                        int shotWay;
                        //ザコ型
                        float spd;

                        switch (enemyObj[i].modelNo)
                        {
                            case 0://propeller
                                // Propeller: moves at its constant spawn speed, leaves once
                                // outside the -32..632 box, and keeps rot aimed at the player in
                                // degrees.
                                enemyObj[i].pos += enemyObj[i].spd;
                                if (enemyObj[i].pos.X < -32 || enemyObj[i].pos.Y < -32 ||
                                    enemyObj[i].pos.X > 632 || enemyObj[i].pos.Y > 632)
                                {
                                    enemyObj[i].modelNo = -1;
                                    break;
                                }
                                radian = (float)aim2(enemyObj[i].pos, game.mbPlayer.posHero);
                                enemyObj[i].rot = MathHelper.ToDegrees(radian);

                                // The fire interval shrinks with LoopCount: every 60 frames at
                                // loop 0, down to every 30 frames from loop 60 on.
                                if (enemyObj[i].timer % (60 - Math.Min(30, game.status.LoopCount / 2)) == 0)
                                {
                                    // The fan has 2*shotCount+1 directions. For example, LoopCount
                                    // 16 gives shotCount 2, and shots go out at rot-45, -22.5, 0,
                                    // +22.5 and +45 degrees.
                                    shotCount = game.status.LoopCount / 8;
                                    for (k = -shotCount; k <= shotCount; k++)
                                    {
                                        // The zero case avoids computing k*45/shotCount, which
                                        // would be 0/0 and give NaN as a float.
                                        if (shotCount == 0)
                                        {
                                            degree_ = enemyObj[i].rot;
                                        }
                                        else
                                        {
                                            degree_ = enemyObj[i].rot + k * 45f / shotCount;
                                        }
                                        // Outer directions pass a larger second argument to
                                        // RegistDegree, capped at 5.
                                        shotWay = Math.Min(5, Math.Abs(k));

                                        // Each direction fires LoopCount/4+1 bullets with speeds
                                        // 3, 3.5, 4 and so on. The speed is passed negated, with a
                                        // tenth of it as the last argument.
                                        for (j = 0; j <= game.status.LoopCount / 4; j++)
                                        {
                                            spd = j * 0.5f + 3;

                                            game.enemyBullet.RegistDegree(1, shotWay, enemyObj[i].pos.X, enemyObj[i].pos.Y, enemyObj[i].pos.Z, degree_, -spd, spd / 10);
                                        }
                                    }
                                    Shot = true;
                                }
                                break;
                            case 1://angel
                                // Angel: for its first 29 updates its speed is scaled by 1 -
                                // timer/60 each frame, so it brakes harder as the timer rises.
                                if (enemyObj[i].timer < 30)
                                {
                                    enemyObj[i].spd -= enemyObj[i].spd * enemyObj[i].timer / 60;
                                }
                                else
                                {
                                    if (enemyObj[i].timer < 60)
                                    {
                                        // Between timer 30 and 59 it tracks the player and fires
                                        // on the first min(15, LoopCount+1) frames of that window.
                                        // At loop 0 that is a single shot at timer 30 with speed
                                        // 2, and each later shot is 1/6 faster.
                                        enemyObj[i].radian = (float)aim2(enemyObj[i].pos, game.mbPlayer.posHero);
                                        enemyObj[i].rot = enemyObj[i].degree = MathHelper.ToDegrees((float)enemyObj[i].radian);
                                        if ((enemyObj[i].timer % 30) < Math.Min(15, game.status.LoopCount + 1))
                                        {
                                            spd = (enemyObj[i].timer % 30) / 6f + 2;
                                            game.enemyBullet.RegistDegree(1, 3, enemyObj[i].pos.X, enemyObj[i].pos.Y, enemyObj[i].pos.Z, enemyObj[i].rot, -spd, spd / 10);
                                            Shot = true;
                                        }
                                    }
                                    else
                                    {
                                        // From timer 60 it accelerates by 0.1 per frame along the
                                        // last aimed radian, charging toward where the player was
                                        // rather than where the player is now.
                                        enemyObj[i].spd.X += (float)Math.Cos(enemyObj[i].radian) * 0.1f;
                                        enemyObj[i].spd.Y += (float)Math.Sin(enemyObj[i].radian) * 0.1f;
                                    }
                                }
                                enemyObj[i].pos += enemyObj[i].spd;
                                if (enemyObj[i].pos.X < -32 || enemyObj[i].pos.Y < -32 ||
                                    enemyObj[i].pos.X > 632 || enemyObj[i].pos.Y > 632)
                                {
                                    enemyObj[i].modelNo = -1;
                                    break;
                                }
                                break;
                            case 2://bee
                                // Bee: for 89 updates it covers timer/90 of the remaining distance
                                // to the point in acc, so it closes slowly at first and faster
                                // later, while aiming at the player.
                                if (enemyObj[i].timer < 90)
                                {
                                    enemyObj[i].pos.X += (enemyObj[i].acc.X - enemyObj[i].pos.X) * enemyObj[i].timer / 90;
                                    enemyObj[i].pos.Y += (enemyObj[i].acc.Y - enemyObj[i].pos.Y) * enemyObj[i].timer / 90;
                                    enemyObj[i].radian = (float)aim2(enemyObj[i].pos, game.mbPlayer.posHero);
                                    enemyObj[i].rot = enemyObj[i].degree = MathHelper.ToDegrees((float)enemyObj[i].radian);
                                }
                                else
                                {
                                    // Updates 90 to 99 only re-aim, and the resulting rot stays
                                    // fixed for the burst that follows.
                                    if (enemyObj[i].timer < 100)
                                    {
                                        enemyObj[i].radian = (float)aim2(enemyObj[i].pos, game.mbPlayer.posHero);
                                       enemyObj[i].rot = enemyObj[i].degree = MathHelper.ToDegrees((float)enemyObj[i].radian);
                                   }
                                    else
                                    {
                                        // The burst lasts LoopCount/3+8 updates. Two arms sweep
                                        // out from rot in opposite directions by
                                        // 360/((LoopCount/3+8)*2) degrees per update. At loop 0
                                        // that is 22.5 degrees per update over updates 100 to 107,
                                        // reaching 157.5 degrees on each side.
                                        if (enemyObj[i].timer < game.status.LoopCount / 3 + 108)
                                        {
                                            float degreeLeft, degreeRight;
                                            degreeLeft = enemyObj[i].rot - ((enemyObj[i].timer - 100) * 360f) / ((game.status.LoopCount / 3 + 8) * 2);
                                            degreeRight = enemyObj[i].rot + ((enemyObj[i].timer - 100) * 360f) / ((game.status.LoopCount / 3 + 8) * 2);
                                            // Each update fires LoopCount/2+2 bullets per arm with
                                            // speeds 1.5, 1.7 and so on, and the second argument
                                            // j*6/(LoopCount/2+2) spreads from 0 up toward 5. At
                                            // loop 0 that is two bullets per arm, with arguments 0
                                            // and 3.
                                            for (j = 0; j < game.status.LoopCount / 2 + 2; j++)
                                            {
                                                float spdTemp = 1.5f + j * 0.2f;
                                                int ShotWayTemp = j * 6 / (game.status.LoopCount / 2 + 2);
                                                game.enemyBullet.RegistDegree(1, ShotWayTemp, enemyObj[i].pos.X, enemyObj[i].pos.Y, enemyObj[i].pos.Z,
                                                              degreeLeft, -spdTemp, spdTemp / 15);
                                                game.enemyBullet.RegistDegree(1, ShotWayTemp, enemyObj[i].pos.X, enemyObj[i].pos.Y, enemyObj[i].pos.Z,
                                                              degreeRight, -spdTemp, spdTemp / 15);
                                            }
                                            Shot = true;
                                        }
                                        else
                                        {
                                            // spd is used only here in this pattern: after the
                                            // burst it gains 0.1 downward per frame and finally
                                            // moves the bee.
                                            enemyObj[i].spd.Y += 0.1f;
                                            enemyObj[i].pos += enemyObj[i].spd;
                                        }
                                    }
                                }
                                // The bounds check runs in every phase, so a bee spawned outside
                                // -32..632, or gliding to a point outside it, is removed as soon
                                // as it is outside.
                                if (enemyObj[i].pos.X < -32 || enemyObj[i].pos.Y < -32 ||
                                    enemyObj[i].pos.X > 632 || enemyObj[i].pos.Y > 632)
                                {
                                    enemyObj[i].modelNo = -1;
                                    break;
                                }
                                break;
                            case 3://gobrin
                                // Gobrin: brakes like the angel for its first 29 updates, fires
                                // aimed random bursts until timer 200, then falls with 0.1 gravity
                                // per frame.
                                if (enemyObj[i].timer < 30)
                                {
                                    enemyObj[i].spd -= enemyObj[i].spd * enemyObj[i].timer / 60;
                                }
                                else
                                {
                                    if (enemyObj[i].timer < 200)
                                    {
                                        // The interval is 30 - LoopCount%5, so it cycles through
                                        // 30, 29, 28, 27 and 26 as loops advance instead of
                                        // shrinking steadily.
                                        if ((enemyObj[i].timer % (30 - (game.status.LoopCount % 5))) == 0)
                                        {
                                            // LoopCount/2+1 bullets each get a random angle within
                                            // ang/2 either side of the player direction and a
                                            // random speed from 2 to 4. ang is capped at 32
                                            // degrees and is 0 at loop 0, so every bullet then
                                            // flies straight at the player.
                                            int WayTemp = game.status.LoopCount / 2 + 1;
                                            float DegreeTemp = MathHelper.ToDegrees((float)game.aim2(enemyObj[i].pos, game.mbPlayer.posHero));
                                            float ang = Math.Min(32, game.status.LoopCount);
                                            for (j = 0; j < WayTemp; j++)
                                            {
                                                float DegreeTemp2 = DegreeTemp + (float)game.random.NextDouble() * ang - ang / 2;
                                                float spdTemp = 2 + (float)game.random.NextDouble() * 2;
                                                game.enemyBullet.RegistDegree(1, 1, enemyObj[i].pos.X, enemyObj[i].pos.Y, enemyObj[i].pos.Z, DegreeTemp2, -spdTemp, spdTemp / 30);
                                            }
                                            Shot = true;
                                        }
                                    }
                                    else
                                    {
                                        enemyObj[i].spd.Y += 0.1f;
                                    }
                                }
                                enemyObj[i].pos += enemyObj[i].spd;
                                if (enemyObj[i].pos.X < -32 || enemyObj[i].pos.Y < -32 ||
                                    enemyObj[i].pos.X > 632 || enemyObj[i].pos.Y > 632)
                                {
                                    enemyObj[i].modelNo = -1;
                                    break;
                                }
                                break;
                        }
                    }
                }
            }
            // Plays one cue per frame no matter how many enemies fired.
            if (Shot)
            {
                game.soundBank.PlayCue("enemy_shot");
            }
            if (scoreCount > 0) {
                // Score uses BaseMultiple after this frame's increments, times maxRest - rest + 1.
                // That factor is 1 when rest equals maxRest and grows by one for each life below
                // the maximum.
                game.status.AddScore(scoreCount * game.status.BaseMultiple * (game.status.maxRest - game.status.rest + 1));
            }
            base.Update();
        }

        /// <summary>
        /// Draws every live enemy centred on its position and shifted right by game.LeftTop. The
        /// sheet and frame come from drawNo, not modelNo.
        /// </summary>
        public override void Render()
        {
            base.Render();

            
            Color color = Color.White;
            Vector2 vector;
            vector = new Vector2();
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            for (int i = 0; i < ObjectMax; i++)
            {
                if (enemyObj[i].modelNo != -1)
                {
                    vector.X = enemyObj[i].pos.X + game.LeftTop;
                    vector.Y = enemyObj[i].pos.Y;

                    int rect;
                    switch (enemyObj[i].drawNo)
                    {
                        case 0:
                            Vector2 origin_propeller = new Vector2();
                            origin_propeller.X = 25;
                            origin_propeller.Y = 25;

                            Rectangle sl_propeller = new Rectangle();

                            // A 16-cell strip of 51-pixel frames that advances one cell every 4
                            // updates. rot is not used, so the propeller is never turned.
                            sl_propeller.X = (enemyObj[i].sequence / 4 % 16) * 51;
                            sl_propeller.Y = 0;
                            sl_propeller.Width = sl_propeller.Height = 51;
                            batch.Draw(enemy_propeller, vector, sl_propeller, color, 0, origin_propeller, 1, SpriteEffects.None, 0);
                            break;
                        case 1://angel
                            Vector2 origin_angel = new Vector2();
                            origin_angel.X = 25;
                            origin_angel.Y = 25;
                            // Picks a column from rot truncated toward zero. Angles from 0 to 180
                            // map by /17 to columns 0-10 (90 gives 5); negative angles are shifted
                            // by 180, divided by 30 and offset by 10 (-90 gives 13).
                            rect = (int)enemyObj[i].rot;
                            if (rect >= 0)
                            {
                                rect = (int)(rect / 17f + 0);
                                
                            }
                            else
                            {
                                rect += 180;
                                rect = (int)(rect / 30f + 0) + 10;
                            }

                            Rectangle sl_angel = new Rectangle();
                            sl_angel.X = rect * 51;
                            sl_angel.Y = 0;
                            sl_angel.Width = sl_angel.Height = 51;
                            batch.Draw(enemy_angel, vector, sl_angel, color, 0, origin_angel, 1, SpriteEffects.None, 0);
                            break;
                        case 2://bee
                            Vector2 origin_bee = new Vector2();
                            origin_bee.X = 25;
                            origin_bee.Y = 25;
                            rect = (int)enemyObj[i].rot;
                            if (rect >= 0)
                            {
                                rect = (int)(rect / 17f + 0);

                            }
                            else
                            {
                                rect += 180;
                                rect = (int)(rect / 30f + 0) + 10;
                            }
                            Rectangle sl_bee = new Rectangle();
                            sl_bee.X = rect * 51;
                            // Uses the same column choice as the angel. The row alternates between
                            // 0 and 64 every 2 updates, giving a two-frame animation.
                            sl_bee.Y = 64 * ((enemyObj[i].sequence / 2) % 2);
                            sl_bee.Width = 51;
                            sl_bee.Height = 64;
                            batch.Draw(enemy_bee, vector, sl_bee, color, 0, origin_bee, 1, SpriteEffects.None, 0);
                            break;
                        case 3://gobrin
                            Vector2 origin_gobrin = new Vector2();
                            origin_gobrin.X = 32;
                            origin_gobrin.Y = 32;
                            // Both branches divide by 16, so 90 and -90 both give column 5, with
                            // 64-pixel cells.
                            rect = (int)enemyObj[i].rot;
                            if (rect >= 0)
                            {
                                rect = (int)(rect / 16f);
                            }
                            else
                            {
                                rect += 180;
                                rect = (int)(rect / 16f);
                            }
                            Rectangle sl_gobrin = new Rectangle();
                            sl_gobrin.X = rect * 64;
                            sl_gobrin.Y = 64 * ((enemyObj[i].sequence / 2) % 2);
                            sl_gobrin.Width = 64;
                            sl_gobrin.Height = 64;
                            batch.Draw(enemy_gobrin, vector, sl_gobrin, color, 0, origin_gobrin, 1, SpriteEffects.None, 0);
                            break;

                    }
                }
            }

            batch.End();

        }
    }
}
