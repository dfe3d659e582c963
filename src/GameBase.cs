/*
 * Serves as the base for drawable game objects. It keeps the owning Game1, a SpriteBatch of its
 * own and the graphics device, and provides angle helpers. Subclasses override LoadContent, Update
 * and Render. The base LoadContent and Render only refresh graphicsService and device from the
 * game's services, and the shown subclasses call base.Render before drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MassBreakers
{
    public class GameBase
    {
        protected SpriteBatch batch;

        public Game1 GameInstance
        {
            get{ return game; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return batch; }
        }

        protected Game1 game;
        protected int timer;
        protected int sequence;

        protected IGraphicsDeviceService graphicsService;
        protected GraphicsDevice device;

        protected bool EndFlag;

        /// <summary>
        /// The shown subclasses reset this to zero at the start of each Update.
        /// </summary>
        public int registCount;

        /// <summary>
        /// A null game leaves batch null. Otherwise a SpriteBatch is made from the registered
        /// graphics device, so the device must already exist when a subclass is constructed.
        /// </summary>
        public GameBase(Game1 game)
        {
            this.game = game;
            if (game != null)
            {
                IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
                batch = new SpriteBatch(graphicsService.GraphicsDevice);
            }
        }

        public void GetDevice()
        {
            graphicsService = (IGraphicsDeviceService)GameInstance.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphicsService.GraphicsDevice;
        }

        public virtual void LoadContent()
        {
            graphicsService = (IGraphicsDeviceService)GameInstance.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphicsService.GraphicsDevice;
        }

        public double aim2(Vector3 From, Vector3 To)
        {
            double xDiff = To.X - From.X;
            double yDiff = To.Y - From.Y;
            if (xDiff == 0)
            {
                if (yDiff > 0)
                {
                    return Math.PI / 2;
                }
                else
                {
                    return -Math.PI / 2;
                }
            }
            return Math.Atan2(yDiff, xDiff);
        }

        /// <summary>
        /// Same computation as aim2: the angle in radians from From to To in the XY plane, with a
        /// vertical case for a zero X difference. Example: From (0,0) to (0,−5) gives −π/2, and so
        /// does From equal to To.
        /// </summary>
        public double aim(Vector3 From, Vector3 To)
        {
            double xDiff = To.X - From.X;
            double yDiff = To.Y - From.Y;
            if (xDiff == 0)
            {
                if (yDiff > 0)
                {
                    return Math.PI / 2;
                }
                else
                {
                    return -Math.PI / 2;
                }
            }

            return Math.Atan2(yDiff, xDiff);
        }

        public virtual void Update()
        {
        }

        public virtual void Render()
        {
            graphicsService = (IGraphicsDeviceService)GameInstance.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphicsService.GraphicsDevice;
        }
    }
}
