/*
 * Checks the rules beneath the game's jobs: score extensions in MBGameStatus, the margin and pause
 * of MBObjectData, pool sizes and slot reuse, the aim angles, enemy bullet speed changes, kill
 * scoring and spawn rates by loop. The first two tests use the types alone; the rest run a real
 * Game1 through Play and read its private pools with Play.Live and Play.Get.
 */
using System;
using System.Linq;
using MassBreakers;
using Microsoft.Xna.Framework;
using Xunit;

namespace MassBreakers.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RulesTests
    {
        [Fact]
        public void Score_extends_at_the_threshold_once_a_call_and_maxRest_follows_only_a_higher_rest()
        {
            var status = new MBGameStatus();
            status.Initialize();
            // 999999 is one short of the 1000000 threshold, so no life is given yet.
            status.AddScore(999999);
            Assert.Equal(3, status.rest);
            status.AddScore(1);
            // One more point reaches it: rest and maxRest become 4 and the threshold doubles.
            Assert.Equal((4, 4, 2000000L), (status.rest, status.maxRest, status.ExtendScore));

            // A jump past several thresholds extends once; each later call catches up one more.
            status.AddScore(6000000);
            // 7000000 passes both 2000000 and 4000000, yet only one life is given and the
            // threshold doubles once, to 4000000.
            Assert.Equal((5, 4000000L), (status.rest, status.ExtendScore));
            status.AddScore(0);
            // AddScore(0) still checks the threshold: 7000000 is at least 4000000, so rest becomes
            // 6 and the threshold 8000000.
            Assert.Equal((6, 8000000L), (status.rest, status.ExtendScore));
            status.AddScore(0);
            // 7000000 is under 8000000, so nothing more is given, and maxRest has followed rest to
            // 6.
            Assert.Equal((6, 6), (status.rest, status.maxRest));

            status.Initialize();
            status.rest = 1;
            status.AddScore(1000000);
            // With rest 1 and maxRest 3 the extension raises rest to 2, but maxRest stays 3 since
            // it never goes down.
            Assert.Equal((2, 3), (status.rest, status.maxRest));
        }

        [Fact]
        public void An_object_is_erased_past_the_32_pixel_margin_and_a_pause_stops_it_but_not_its_animation()
        {
            var free = new MBObjectData();
            // A new MBObjectData with no setup already reports true.
            Assert.True(free.Update(false));

            var o = new MBObjectData();
            o.modelNo = 0;
            o.setPosition(-31, 632, 0);
            o.setSpeed(-1, 0, 0);
            Assert.False(o.Update(false));
            // -31 - 1 = -32 sits on the margin, so the object stays.
            Assert.Equal(new Vector3(-32, 632, 0), o.pos);

            Assert.False(o.Update(true));
            Assert.Equal(new Vector3(-32, 632, 0), o.pos);
            // While paused the position holds, but timer and sequence still advance, to 1 and 2.
            Assert.Equal((1, 2), (o.timer, o.sequence));

            // The next step reaches -33, beyond the margin, and the object is erased.
            Assert.True(o.Update(false));
        }

        [Fact]
        public void Pools_hold_the_sizes_Game1_gives_them_drop_what_does_not_fit_and_reuse_the_first_free_slot()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                var game = play.Game;
                // One more than each pool holds: 33, 257, 5001 and 129, and the extra one is
                // dropped.
                for (int i = 0; i < 33; i++)
                    game.myBullet.Regist(10, 10, 0, 0, 0, 0, 0);
                for (int i = 0; i < 257; i++)
                    game.mbEnemy.Regist(0, 0, 500, 500, 0, 0, 0, 0);
                for (int i = 0; i < 5001; i++)
                    game.enemyBullet.Regist(0, 0, 500, 10, 0, 0, 0, 0);
                for (int i = 0; i < 129; i++)
                    game.effectSprite.Regist(1, 2, 500, 500, 0, 1000);

                Assert.Equal(32, Play.Live(game.myBullet, "modelBullet").Length);
                Assert.Equal(256, Play.Live(game.mbEnemy, "enemyObj").Length);
                Assert.Equal(5000, Play.Live(game.enemyBullet, "modelBullet").Length);
                Assert.Equal(128, Play.Live(game.effectSprite, "effect").Length);

                var shots = Play.Get<MBObjectData[]>(game.myBullet, "modelBullet");
                // Freeing slot 5 makes it the first free slot, so the next Regist fills it.
                shots[5].modelNo = -1;
                game.myBullet.Regist(20, 30, 0, 0, 0, 0, 0);
                Assert.Equal(new Vector3(20, 30, 0), shots[5].pos);

                game.myBullet.Initialize();
                Assert.Empty(Play.Live(game.myBullet, "modelBullet"));
            }
        }

        [Fact]
        public void Aim_gives_the_angle_to_the_target_with_pi_over_2_straight_down_and_minus_pi_over_2_otherwise()
        {
            using (var play = new Play())
            {
                // GameBase's aim2, the game's aim2 and GameBase's aim are all checked alike.
                Func<Vector3, Vector3, double>[] aims = { new GameBase(null).aim2, play.Game.aim2, new GameBase(null).aim };
                var from = new Vector3(100, 100, 0);
                foreach (var aim in aims)
                {
                    Assert.Equal(Math.PI / 2, aim(from, new Vector3(100, 150, 0)));
                    Assert.Equal(-Math.PI / 2, aim(from, new Vector3(100, 50, 0)));
                    // The same point gives -pi/2, as does any target not straight below.
                    Assert.Equal(-Math.PI / 2, aim(from, from));
                    // Y grows downward, so (+50, +50) is pi/4 and (-50, 0) is pi, checked to 6
                    // places.
                    Assert.Equal(Math.PI / 4, aim(from, new Vector3(150, 150, 0)), 6);
                    Assert.Equal(Math.PI, aim(from, new Vector3(50, 100, 0)), 6);
                }
            }
        }

        [Fact]
        public void An_enemy_bullet_whose_speed_turns_negative_keeps_its_heading_and_speeds_up_again()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                play.Game.enemyBullet.RegistDegree(1, 0, 100, 100, 0, 0, 1, -0.5f);
                var bullet = Play.Live(play.Game.enemyBullet, "modelBullet").Single();

                var xs = Enumerable.Range(0, 4).Select(_ => { play.Frame(); return bullet.pos.X; }).ToArray();
                // Speed goes 0.5, 0, -0.5, -1, and the bullet moves by its size along the same
                // heading: 100.5, 100.5, 101, 102.
                Assert.Equal(new[] { 100.5f, 100.5f, 101f, 102f }, xs);
                Assert.Equal(100, bullet.pos.Y, 3);
            }
        }

        [Fact]
        public void Kills_score_base_multiple_times_lives_lost_plus_one()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                var game = play.Game;
                game.status.rest = 2;
                game.mbEnemy.Regist(3, 0, 100, 100, 0, 0, 0, 0);
                game.mbEnemy.Regist(3, 0, 400, 100, 0, 0, 0, 0);
                foreach (var enemy in Play.Live(game.mbEnemy, "enemyObj"))
                    enemy.Life = 0;
                play.Frame();

                Assert.Equal(2, game.status.BreakCount);
                Assert.Equal(2 * 125 * 2, game.status.BaseMultiple);
                // With 3 lives at the start and 2 left, the factor is 3 - 2 + 1 = 2, so two kills
                // score 2 * 500 * 2 = 2000.
                Assert.Equal(2 * 500 * (3 - 2 + 1), game.status.score);
            }
        }

        [Fact]
        public void Later_loops_spawn_faster_down_to_one_enemy_every_10_frames()
        {
            using (var play = new Play())
            {
                play.EnterStage();
                // Loop 0 shows one enemy in the first 30 frames; loop 40 shows three, one every 10
                // frames, and loop 100 is no faster.
                foreach (var (loop, spawns) in new[] { (0, 1), (40, 3), (100, 3) })
                {
                    play.Game.status.LoopCount = loop;
                    play.Game.mbStage.settimer(0);
                    play.Game.mbEnemy.Initialize();
                    play.Frames(30);
                    Assert.Equal(spawns, Play.Live(play.Game.mbEnemy, "enemyObj").Length);
                }
            }
        }
    }
}
