/*
 * Runs the player's ship: Update moves, leans and fires it from input, CheckHit tests an enemy
 * point against it and spends lives, and Render draws either an entry effect or the leaning
 * sprite. They share timer, which holds off control for the first 60 frames, and noEnemy, a
 * countdown during which hits are ignored. LoadContent must run before Render.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MassBreakers {
    public class MBPlayer : GameBase {

        /// <summary>
        /// Playfield pixels; Update keeps X and Y within 32 to 568, and Render shifts X by
        /// game.LeftTop.
        /// </summary>
        public Vector3 posHero;

        protected Texture2D hero;
		protected Texture2D heroLeft;	// 左に傾いたとき。
		protected Texture2D heroRight;	// 右に傾いたとき。
		/// <summary>
		/// Frames left in which hits are ignored: 120 after losing a life, 9999 after the last, and
		/// any value of 1000 or more also blocks input.
		/// </summary>
		protected int noEnemy;
		/// <summary>
		/// Signed lean, positive to the right; its size picks the heroRight or heroLeft frame.
		/// </summary>
		protected int tilt;
		protected int shotWait;

		public MBPlayer(Game1 game)
            : base(game)
        {
			posHero.X = 300;
			posHero.Y = 400;
        }

        public void Initialize()
        {
			posHero.X = 300;
			posHero.Y = 400;

			timer = 0;
			sequence = 0;
			noEnemy = 0;
			tilt = 0;
			shotWait = 0;
        }

		public override void LoadContent()
		{
			hero = game.Content.Load<Texture2D>("karen");
			heroLeft = game.Content.Load<Texture2D>("karen_left");
			heroRight = game.Content.Load<Texture2D>("karen_right");
		}

		/// <summary>
		/// True only when checkPos is within 8 pixels and a life is lost with lives remaining; the
		/// fatal hit starts the stage timer and returns false.
		/// </summary>
		public bool CheckHit(Vector3 checkPos)
		{
			if(noEnemy > 0) {
				return false;
			} else {
				float	dx, dy;

				dx = posHero.X - checkPos.X;
				dy = posHero.Y - checkPos.Y;

				// A squared distance below 64 means within 8 pixels: dx 5 and dy 6 give 61, a hit.
				if(dx*dx + dy*dy < 8*8) {
					if(noEnemy == 0) {
						game.status.rest--;
						if(game.status.rest > 0 ) {
							noEnemy = 120;
							game.effectSprite.Regist( 0, 0, 0, 0, 0, 0, 0, 150);
						} else {
							noEnemy = 9999;
							game.mbStage.settimer(100000);
							return false;
						}
					}
					return true;
				}
				return false;
			}
		}

		public void Update(GameTime gameTime)
		{
			if(timer >= 60 && noEnemy < 1000) {
				if(game.gameInput.IsUp()) {
					posHero.Y -= 5;
				}
				if(game.gameInput.IsDown()) {
					posHero.Y += 5;
				}
				if(game.gameInput.IsLeft()) {
					posHero.X -= 5;
					// Left snaps a lean above 9 back to 9; a left lean grows by 2, a net 1 per
					// frame after the decay below.
					if(tilt > 9) {
						tilt = 9;
					} else if(tilt <= 0) {
						tilt -= 2;
					}
				}
				if(game.gameInput.IsRight()) {
					posHero.X += 5;
					if(tilt < -9) {
						tilt = -9;
					} else if(tilt >= 0) {
						tilt += 2;
					}
				}
				if(posHero.X < 32) {
					posHero.X = 32;
				}
				if(posHero.Y < 32) {
					posHero.Y = 32;
				}
				if(posHero.X > 568) {
					posHero.X = 568;
				}
				if(posHero.Y > 568) {
					posHero.Y = 568;
				}
				// With no horizontal input a long lean is clamped to 9, so it unwinds within nine
				// frames.
				if(game.gameInput.IsLeft()==false && game.gameInput.IsRight()==false) {
					if(tilt > 9) {
						tilt = 9;
					} else if(tilt < -9) {
						tilt = -9;
					}
				}
				if(tilt > 0) {
					tilt--;
				}
				if(tilt < 0) {
					tilt++;
				}
				// Holding A fires every third frame: firing sets 3, and the next three decrements
				// reach 0 on the firing frame.
				if(shotWait > 0) {
					shotWait--;
				}
				if(game.gameInput.IsA()) {
					if(shotWait == 0) {
						game.myBullet.Regist(posHero.X+12, posHero.Y-4, 0, 0, -16, 0, 0, 0, 0, 0);
						game.myBullet.Regist(posHero.X-12, posHero.Y-4, 0, 0, -16, 0, 0, 0, 0, 0);
						game.myBullet.Regist(posHero.X+4, posHero.Y-8, 0, 0, -16, 0, 0, 0, 0, 0);
						game.myBullet.Regist(posHero.X-4, posHero.Y-8, 0, 0, -16, 0, 0, 0, 0, 0);
						shotWait = 3;
						game.soundBank.PlayCue("fire");
					}
				} else {
					// Releasing A clears the wait so the next press fires at once.
					shotWait = 0;
				}
			}
			// The crash cue plays once, on the first frame of the game-over countdown, while
			// noEnemy still holds the 9999 set by the fatal hit.
			if(noEnemy == 9999) {
				game.soundBank.PlayCue("crash");
			}
			if(noEnemy > 0) {
				noEnemy--;
			}
            timer++;
			sequence++;
        }

		public void Render(GameTime gameTime)
		{
			base.Render();

			Vector2		heroOri;

			batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
			heroOri.X = heroOri.Y = 25;

			// Entry effect: green, blue and red copies start 60 pixels out at 120-degree spacing
			// and spiral in, with a radius of 60 minus timer and 6 degrees per step.
			if(timer < 60) {
				Rectangle	rect;
				Vector2		posDraw;
				Color		drawColor;
				float		step, r;

				// Frames are 51 pixels wide; sequence/3 advances one of 15 frames every three
				// ticks.
				rect.X = (sequence/3)%15*51;
				rect.Y = 0;
				rect.Width = rect.Height = 51;

				step = 60 - timer;
				r = MathHelper.ToRadians(step*6);
				posDraw.X = (float)(posHero.X + Math.Cos(r)*step) + game.LeftTop;
				posDraw.Y = (float)(posHero.Y + Math.Sin(r)*step);

				drawColor = Color.Green;
				batch.Draw(hero, posDraw, rect, drawColor,
					0, heroOri, 1, SpriteEffects.None, 0);

				r = MathHelper.ToRadians(step*6+120);
				posDraw.X = (float)(posHero.X + Math.Cos(r)*step) + game.LeftTop;
				posDraw.Y = (float)(posHero.Y + Math.Sin(r)*step);

				drawColor = Color.Blue;
				batch.Draw(hero, posDraw, rect, drawColor,
					0, heroOri, 1, SpriteEffects.None, 0);

				r = MathHelper.ToRadians(step*6+240);
				posDraw.X = (float)(posHero.X + Math.Cos(r)*step) + game.LeftTop;
				posDraw.Y = (float)(posHero.Y + Math.Sin(r)*step);

				drawColor = Color.Red;
				batch.Draw(hero, posDraw, rect, drawColor,
					0, heroOri, 1, SpriteEffects.None, 0);
			} else {
				Vector2	drawPos;
				Color	drawColor;

				drawPos.X = posHero.X + game.LeftTop;
				drawPos.Y = posHero.Y;
				drawColor = Color.White;
				if(tilt == 0) {
					Rectangle	rect;

					rect.X = (sequence/3)%15*51;
					rect.Y = 0;
					rect.Width = rect.Height = 51;

					batch.Draw(hero, drawPos, rect, drawColor,
						0, heroOri, 1, SpriteEffects.None, 0);
				} else if(tilt > 0) {
					int		index;

					index = tilt;
					if(index < 9) {
						Rectangle	rect;

						index /= 3;
						rect.X = index*51;
						rect.Y = 0;
						rect.Width = rect.Height = 51;

						batch.Draw(heroRight, drawPos, rect, drawColor,
							0, heroOri, 1, SpriteEffects.None, 0);
					} else {
						Rectangle	rect;

						// Past 9 the lean keeps growing while held, so frames cycle from 3: tilt
						// 20 gives (20-9)/3 = 3, frame 6.
						index = (index-9)/3;
						rect.X = (index%13+3)*51;
						rect.Y = 0;
						rect.Width = rect.Height = 51;

						batch.Draw(heroRight, drawPos, rect, drawColor,
							0, heroOri, 1, SpriteEffects.None, 0);
					}
				} else if(tilt < 0) {
					int		index;

					index = -tilt;
					if(index < 9) {
						Rectangle	rect;

						index /= 3;
						rect.X = index*51;
						rect.Y = 0;
						rect.Width = rect.Height = 51;

						batch.Draw(heroLeft, drawPos, rect, drawColor,
							0, heroOri, 1, SpriteEffects.None, 0);
					} else {
						Rectangle	rect;

						index = (index-9)/3;
						rect.X = (index%12+3)*51;
						rect.Y = 0;
						rect.Width = rect.Height = 51;

						batch.Draw(heroLeft, drawPos, rect, drawColor,
							0, heroOri, 1, SpriteEffects.None, 0);
					}
				}
			}
			batch.End();
		}
	}
}
