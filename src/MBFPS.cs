/*
 * Measures frames per second and draws the rate as white text near the top right of the play area.
 * Count must be called once per frame for the rate to mean anything.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MassBreakers
{
    public class MBFPS : GameBase
    {

        private double fps;
        private double timeSinceLastUpdate = 0.0;
        private double framecount = 0.0;
        private double elapsed;
        private double updateInterval = 1.0;

        public MBFPS(Game1 game)
                :base(game)
        { }

        public void Count(GameTime gameTime)
        {
            elapsed = gameTime.ElapsedGameTime.TotalSeconds;
            framecount++;
            timeSinceLastUpdate += elapsed;
            // The rate is recomputed once more than 1 second has built up, and subtracting the
            // interval keeps the excess time. For example, 61 frames over 1.01 s gives about 60.4,
            // shown as 60.
            if (timeSinceLastUpdate > updateInterval)
            {
                fps = framecount / timeSinceLastUpdate;
                timeSinceLastUpdate -= updateInterval;
                framecount = 0;
            }
        }

        public override void Render()
        {
            base.Render();
            string text = "FPS:" + fps.ToString("0");
            game.mbFont.DrawStringsRight(game.LeftTop + 590, 16, text, Color.White, 16, 0, 0.5f);
        }
    }
}
