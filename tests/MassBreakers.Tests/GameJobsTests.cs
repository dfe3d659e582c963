/*
 * Drives a real Game1 through Play, one Update and Draw per frame, and checks each job of the game
 * by what the frames show: the cues they start, the mode in parentClass, positions, pool contents
 * and status fields. Each test opens its own Play in a using block, so the sound, the held keys
 * and the game are released before the next test. Most tests enter the stage with EnterStage or
 * EnterQuietStage, then set fields directly, hold keys with Hold, step frames, and read the
 * private pools through Play.Live and Play.Get. The asserts pin exact frame counts and pixel
 * values.
 */
using System.Linq;
using System.Reflection;
using MassBreakers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MassBreakers.Tests
{
    /// <summary>One test for each job of the game, each through a real Game1.</summary>
    public class GameJobsTests
    {
        /// <summary>Counts the frames shown: the framework calls EndDraw once after each Draw.</summary>
        class Presents : Game1
        {
            /// <summary>
            /// Number of EndDraw calls so far; it starts at 0 and rises by one for each frame
            /// shown.
            /// </summary>
            public int Count;

            protected override void EndDraw()
            {
                Count++;
                // Calling the base keeps the frame presented, so the count only watches.
                base.EndDraw();
            }
        }

        [Fact]
        public void Start_enters_the_title_with_its_cue_and_scrolls_the_grid_showing_each_frame_once()
        {
            var game = new Presents();
            using (var play = new Play(game))
            {
                // The first RunOneFrame also starts the game, so the title and its cue begin
                // within this one frame.
                var started = play.Frame();
                Assert.Equal(1, game.Count);

                // parentClass 0 is the title and 1 the stage, as the later tests show.
                Assert.Equal(0, play.Game.parentClass);
                Assert.NotNull(play.Game.mbTitle);
                Assert.Equal(new[] { "title" }, started);
                Assert.True(play.Game.cueTitle.IsPlaying);

                // First entry of the background's private modelGrid pool; the next frame moves its
                // X by 0.5.
                var line = Play.Get<MBObjectData[]>(play.Game.mbbg, "modelGrid")[0];
                float x = line.pos.X;
                play.Frame();
                Assert.Equal(x + 0.5f, line.pos.X);
                Assert.Equal(2, game.Count);
            }
        }

        [Fact]
        public void Z_on_the_title_plays_device2_and_starts_the_stage_after_the_zoom_out()
        {
            using (var play = new Play())
            {
                // Holding Z only after the title's first 31 frames.
                play.Frames(31);
                play.Hold(Keys.Z);
                Assert.Contains("device2", play.Frame());
                // Hold with no keys releases Z, so only one press is given.
                play.Hold();

                // For the 30 frames after the press the mode stays at the title and no stage cue
                // starts.
                Assert.DoesNotContain("game", play.Frames(30));
                Assert.Equal(0, play.Game.parentClass);

                // The 31st frame after the press starts the stage: its cue plays and the title cue
                // has stopped.
                Assert.Contains("game", play.Frame());
                Assert.Equal(1, play.Game.parentClass);
                Assert.True(play.Game.cueGame.IsPlaying);
                Assert.False(play.Game.cueTitle.IsPlaying);
            }
        }

        [Fact]
        public void Stage_start_resets_the_status_and_the_ship_comes_in_over_60_frames()
        {
            using (var play = new Play())
            {
                play.Frame();
                // Nonzero values, so that the reset on entering the stage can be seen.
                play.Game.status.score = 5000;
                play.Game.status.rest = 1;
                play.Game.status.LoopCount = 7;
                play.EnterStage();

                var status = play.Game.status;
                Assert.Equal(0, status.score);
                Assert.Equal(3, status.rest);
                Assert.Equal(3, status.maxRest);
                // 1000000 is the first score that gives an extra life, as RulesTests checks.
                Assert.Equal(1000000, status.ExtendScore);
                Assert.Equal(0, status.LoopCount);

                // Right and Z stay held through the ship's entry; for 60 frames neither moves the
                // ship nor fires.
                play.Hold(Keys.Right, Keys.Z);
                Assert.DoesNotContain("fire", play.Frames(60));
                // 300 is where the ship stands when its entry ends.
                Assert.Equal(300, play.Game.mbPlayer.posHero.X);

                Assert.Contains("fire", play.Frame());
                // Frame 61 is the first that answers the keys: 300 + 5 = 305, and a shot fires.
                Assert.Equal(305, play.Game.mbPlayer.posHero.X);
            }
        }

        [Fact]
        public void Player_moves_5_pixels_a_frame_within_32_to_568()
        {
            using (var play = new Play())
            {
                // 60 frames let the ship's entry end, so the keys move it from here on.
                play.EnterQuietStage();
                play.Frames(60);
                var player = play.Game.mbPlayer;

                player.posHero = new Vector3(40, 40, 0);
                play.Hold(Keys.Left, Keys.Up);
                play.Frame();
                // Left and Up lower X and Y: 40 - 5 = 35 on both axes.
                Assert.Equal(new Vector3(35, 35, 0), player.posHero);
                play.Frame();
                // 35 - 5 = 30 is below the bound, so both axes stop at 32.
                Assert.Equal(new Vector3(32, 32, 0), player.posHero);

                player.posHero = new Vector3(560, 560, 0);
                // D and S move the ship like Right and Down.
                play.Hold(Keys.D, Keys.S);
                play.Frame();
                Assert.Equal(new Vector3(565, 565, 0), player.posHero);
                play.Frame();
                // 565 + 5 = 570 is above the bound, so both axes stop at 568.
                Assert.Equal(new Vector3(568, 568, 0), player.posHero);
            }
        }

        [Fact]
        public void Fire_sends_a_volley_of_four_shots_up_and_frees_each_slot_off_the_field()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                play.Frames(60);
                // A fixed start makes the volley's positions known.
                play.Game.mbPlayer.posHero = new Vector3(300, 400, 0);

                play.Hold(Keys.Z);
                play.Frame();
                play.Hold();
                // Live returns the pool's own slot objects, so later frames' moves show through
                // shots.
                var shots = Play.Live(play.Game.myBullet, "modelBullet");
                // From (300, 400): x + 12 and x - 12 at y - 4, then x + 4 and x - 4 at y - 8, in
                // slot order.
                Assert.Equal(new[] { new Vector3(312, 396, 0), new Vector3(288, 396, 0), new Vector3(304, 392, 0), new Vector3(296, 392, 0) },
                    shots.Select(s => s.pos));

                play.Frame();
                Assert.All(shots, s => Assert.Equal(-16, s.spd.Y));
                // One step upward: 396 - 16 = 380.
                Assert.Equal(380, shots[0].pos.Y);

                // 396 - 16 * 26 = -20 stays; one more step passes -32.
                play.Frames(25);
                Assert.Equal(4, Play.Live(play.Game.myBullet, "modelBullet").Length);
                play.Frame();
                // The 27th step gives 396 - 16 * 27 = -36, beyond -32, and every slot is freed.
                Assert.Empty(Play.Live(play.Game.myBullet, "modelBullet"));
            }
        }

        [Fact]
        public void Each_wave_spawns_its_kind_and_the_kind_fires()
        {
            using (var play = new Play())
            {
                play.EnterStage();
                // A high rest keeps enemy hits from ending the game during the four waves.
                play.Game.status.rest = 99;
                // modelNo (behaviour) and drawNo (sprite) of the enemies in each 400-frame wave.
                int[][] kinds = { new[] { 3, 0 }, new[] { 0, 1 }, new[] { 1, 2 }, new[] { 2, 3 } };

                foreach (var kind in kinds)
                {
                    var seen = new System.Collections.Generic.HashSet<(int, int)>();
                    int bullets = 0;
                    bool shotCue = false;
                    // Steps until the stage timer reaches the next multiple of 400, gathering
                    // every kind seen, the largest count of enemy bullets and whether an
                    // enemy_shot cue started.
                    do
                    {
                        shotCue |= play.Frame().Contains("enemy_shot");
                        foreach (var enemy in Play.Live(play.Game.mbEnemy, "enemyObj"))
                            seen.Add((enemy.modelNo, enemy.drawNo));
                        bullets = System.Math.Max(bullets, Play.Live(play.Game.enemyBullet, "modelBullet").Length);
                    } while (play.Game.mbStage.gettimer() % 400 != 0);

                    // Each wave shows exactly its one (modelNo, drawNo) pair and no other.
                    Assert.Equal(new[] { (kind[0], kind[1]) }, seen);
                    Assert.True(bullets > 0);
                    Assert.True(shotCue);
                    // The next wave starts with empty pools, so what it shows is its own.
                    play.Game.mbEnemy.Initialize();
                    play.Game.enemyBullet.Initialize();
                }
            }
        }

        [Fact]
        public void Bees_and_gobrins_show_the_second_row_of_their_sheet_every_other_two_frames()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                var game = play.Game;
                var device = game.GraphicsDevice;
                // A sheet whose first 64-pixel row is red and whose second is blue.
                var sheet = new Texture2D(device, 64, 128);
                // The first 64 * 64 = 4096 pixels fill rows 0 to 63 with red; the rest are blue.
                sheet.SetData(Enumerable.Range(0, 64 * 128).Select(p => p < 64 * 64 ? Color.Red : Color.Blue).ToArray());
                foreach (var name in new[] { "enemy_bee", "enemy_gobrin" })
                    typeof(MBEnemy).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game.mbEnemy, sheet);
                game.mbEnemy.Regist(0, 2, 100, 100, 0, 0, 0, 0);
                // The two enemies are 200 pixels apart, so each pixel read sees only its own
                // sprite.
                game.mbEnemy.Regist(0, 3, 300, 100, 0, 0, 0, 0);
                var enemies = Play.Live(game.mbEnemy, "enemyObj");

                var target = new RenderTarget2D(device, (int)game.screen.X, (int)game.screen.Y);
                var pixel = new Color[1];
                var rows = new System.Collections.Generic.List<Color>();
                // sequence is set directly to 0 through 4 and the enemies rendered off screen each
                // time; one pixel is read at each enemy.
                for (int sequence = 0; sequence < 5; sequence++)
                {
                    foreach (var enemy in enemies)
                        enemy.sequence = sequence;
                    device.SetRenderTarget(target);
                    game.mbEnemy.Render();
                    device.SetRenderTarget(null);
                    foreach (var enemy in enemies)
                    {
                        // The pixel read is at the enemy's position, shifted right by LeftTop.
                        target.GetData(0, new Rectangle((int)enemy.pos.X + game.LeftTop, (int)enemy.pos.Y, 1, 1), pixel, 0, 1);
                        rows.Add(pixel[0]);
                    }
                }
                var red = Color.Red;
                var blue = Color.Blue;
                // Two reads per sequence: 0 and 1 give red, 2 and 3 blue, 4 red again, so the row
                // changes every two values.
                Assert.Equal(new[] { red, red, red, red, blue, blue, blue, blue, red, red }, rows);
            }
        }

        [Fact]
        public void A_shot_within_16_pixels_costs_a_life_and_a_kill_scores_and_extends()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                var game = play.Game;
                game.mbEnemy.Regist(3, 0, 300, 200, 0, 0, 0, 0);
                var enemy = Play.Live(game.mbEnemy, "enemyObj").Single();

                // Of these two shots exactly one hits in the next frame, leaving one live and the
                // enemy at Life 5.
                game.myBullet.Regist(316, 200, 0, 0, 0, 0, 0);
                game.myBullet.Regist(300, 231, 0, 0, -16, 0, 0);
                play.Frame();
                Assert.Equal(5, enemy.Life);
                Assert.Single(Play.Live(game.myBullet, "modelBullet"));

                game.myBullet.Initialize();
                // 999800 is 200 short of the first extension at 1000000.
                game.status.score = 999800;
                for (int i = 0; i < 5; i++)
                    game.myBullet.Regist(300, 200, 0, 0, 0, 0, 0);
                play.Frame();

                var status = game.status;
                // modelNo -1 marks a freed slot, the same mark Play.Live filters out.
                Assert.Equal(-1, enemy.modelNo);
                Assert.Equal(1, status.BreakCount);
                // One break at 3 lives gives 375 = 1 * 125 * 3, the same product the kills test
                // checks with 2 breaks at 2 lives.
                Assert.Equal(375, status.BaseMultiple);
                // The score gains exactly 375, crossing 1000000 and giving a fourth life.
                Assert.Equal(999800 + 375, status.score);
                Assert.Equal(4, status.rest);
                Assert.Equal(4, status.maxRest);
                // The next extension doubles to 2000000.
                Assert.Equal(2000000, status.ExtendScore);
            }
        }

        [Fact]
        public void An_enemy_bullet_within_8_pixels_costs_a_life_then_none_hits_for_120_frames()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                var game = play.Game;
                // The ship's position once the stage is entered.
                var at = game.mbPlayer.posHero;

                // A bullet exactly 8 pixels away is not a hit; the distance must be below 8.
                game.enemyBullet.Regist(0, 0, at.X + 8, at.Y, 0, 0, 0, 0);
                Assert.DoesNotContain("mydamage", play.Frame());
                Assert.Equal(3, game.status.rest);

                // At 7 pixels the bullet hits.
                game.enemyBullet.Regist(0, 0, at.X + 7, at.Y, 0, 0, 0, 0);
                Assert.Contains("mydamage", play.Frame());
                Assert.Equal(2, game.status.rest);

                // The bullet stays on the ship; it hits again once the 120 frames are spent.
                var started = play.Frames(119);
                Assert.Equal(2, game.status.rest);
                // The damage effect on the ship fades over the last 30 of its 150 frames.
                Assert.Single(started.Where(c => c == "crash04"));
                started.AddRange(play.Frame());
                Assert.Equal(1, game.status.rest);
                // DoesNotContain matches whole names, so crash04 is no match here; the game-over
                // cue crash never started.
                Assert.DoesNotContain("crash", started);
            }
        }

        [Fact]
        public void Losing_the_last_life_plays_crash_once_shows_game_over_and_returns_to_the_title()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                var game = play.Game;
                game.status.rest = 1;
                // A bullet placed right on the ship.
                game.enemyBullet.Regist(0, 0, game.mbPlayer.posHero.X, game.mbPlayer.posHero.Y, 0, 0, 0, 0);

                // The hit frame takes the last life but starts no crash cue.
                Assert.DoesNotContain("crash", play.Frame());
                Assert.Equal(0, game.status.rest);
                // The frame after starts crash exactly once.
                Assert.Equal(new[] { "crash" }, play.Frame().Where(c => c == "crash"));

                // The banner runs while the stage timer goes from 100000 to 100500.
                var started = play.Frames(498);
                // 498 frames after the crash the timer stands at 100500 and the stage mode still
                // holds.
                Assert.Equal(100500, game.mbStage.gettimer());
                Assert.Equal(1, game.parentClass);
                Assert.DoesNotContain("crash", started);

                // One more frame returns to the title.
                Assert.Contains("title", play.Frame());
                Assert.Equal(0, game.parentClass);
            }
        }

        [Fact]
        public void After_frame_1800_the_stage_restarts_one_loop_higher()
        {
            using (var play = new Play())
            {
                play.EnterQuietStage();
                // 1795 + 5 = 1800, the last frame of the loop.
                play.Game.mbStage.settimer(1795);
                play.Frames(5);
                Assert.Equal(0, play.Game.status.LoopCount);
                Assert.Equal(1800, play.Game.mbStage.gettimer());

                // The frame after 1800 sets the timer back to 1 and raises LoopCount, staying in
                // the stage.
                play.Frame();
                Assert.Equal(1, play.Game.status.LoopCount);
                Assert.Equal(1, play.Game.mbStage.gettimer());
                Assert.Equal(1, play.Game.parentClass);
            }
        }
    }
}
