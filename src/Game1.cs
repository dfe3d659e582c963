/*
 * Runs the game loop at a fixed 60 updates per second and switches between a title scene and a
 * game scene. Each scene's objects are created the first time the scene is entered and are only
 * re-initialized on later entries, which is why Update and Draw null-check each one. Update first
 * advances the current scene (parentClass). If another scene was requested through nextClass, it
 * then builds and resets that scene and swaps the background music cue. Draw clears the screen,
 * renders the background, then the current scene's objects, and finally the frame counter. Other
 * objects reach shared state such as status, soundBank, mbPlayer and LeftTop through the public
 * fields.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MassBreakers
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        private AudioEngine audioEngine;
        public WaveBank waveBank;
        public SoundBank soundBank;

        /// <summary>
        /// Both cues are kept so the previous track can be stopped before the next scene's track
        /// starts. Each stays null until its scene is first entered.
        /// </summary>
        public Cue cueTitle;
        public Cue cueGame;

        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;

        public DisplayMode display;
        public DrawFigure drawFigure;
        /// <summary>
        /// LeftTop is the screen X where a 600-pixel-wide playfield starts when centered. With an
        /// 800-pixel back buffer, CenterX is 400 and LeftTop is 100; with 1024, they are 512 and
        /// 212. The shown objects add LeftTop to playfield X before drawing.
        /// </summary>
        public int CenterX;
        public int LeftTop;
        public Vector2 screen;

        public MBTitle mbTitle;
        public MBFont mbFont;
        public MBDrawScore drawScore;
        public MBFPS fps;
        public MBGameStatus status;
        public GameInput gameInput;
        public MBPlayer mbPlayer;
        public MBMyBullet myBullet;
        public MBBullet enemyBullet;
        public MBEnemy mbEnemy;
        public MBStage mbStage;
        public MBEffectSprite effectSprite;
        public MBBG mbbg;

        /// <summary>
        /// parentClass is the scene currently running and nextClass is the one requested. Update
        /// keeps switching scenes until the two match.
        /// </summary>
        public int nextClass;
        public int parentClass;

        public Random random;

        /// <summary>
        /// Returns the angle in radians from From to To, using only X and Y. A zero X difference is
        /// handled separately: positive Y gives π/2, and anything else, including identical points,
        /// gives −π/2. Example: From (0,0) to (3,3) gives Atan2(3,3) = π/4.
        /// </summary>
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

        public Game1()
        {
            IsFixedTimeStep = true;
            //60fpsに固定
            TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 60.0);

            graphics = new GraphicsDeviceManager(this);
            GraphicsAdapter ga = GraphicsAdapter.DefaultAdapter;
            // The back buffer is 1024 pixels wide on a widescreen default adapter and 800
            // otherwise, and always 600 high.
            if (ga.IsWideScreen)
            {
                graphics.PreferredBackBufferWidth = 1024;
            }
            else
            {
                graphics.PreferredBackBufferWidth = 800;
            }
            graphics.PreferredBackBufferHeight = 600;
            Content.RootDirectory = "Content";

            // These are derived once from the preferred size here, so a later change to the back
            // buffer size would not move them.
            CenterX = graphics.PreferredBackBufferWidth / 2;
            LeftTop = CenterX - 300;
            screen = new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);

            status = new MBGameStatus();
            // Starting with parentClass as NoClass and nextClass as TitleClass makes the first
            // Update build the title scene through the same transition loop used for later scene
            // changes.
            nextClass = (int)CLASS_CODE.TitleClass;
            parentClass = (int)CLASS_CODE.NoClass;
            gameInput = new GameInput();
            random = new Random();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The XACT engine and banks are loaded before base.Initialize, so the sound bank
            // exists by the time any scene plays a cue.
            audioEngine = new AudioEngine(@"Content\Audio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");

            display = graphics.GraphicsDevice.DisplayMode;
            // mbFont must be created here because base.Initialize calls LoadContent, which loads
            // the font's content.
            mbFont = new MBFont(this);
            drawFigure = new DrawFigure(this);
            drawFigure.Initialize();

            status.Initialize();
            mbbg = new MBBG(this);
            mbbg.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            mbFont.LoadContent();
            fps = new MBFPS(this);

            // MBEffectSprite makes its own SpriteBatch from the graphics device in its
            // constructor, so it is built here once the device exists. Its pool of 128 slots
            // serves both scenes.
            effectSprite = new MBEffectSprite(this);
            effectSprite.LoadContent();
            effectSprite.Initialize(128);
        }

        /// <summary>
        /// Resets the shared game status without touching any scene object.
        /// </summary>
        public void Init()
        {
            status.Initialize();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
                || Keyboard.GetState().IsKeyDown(Keys.Escape))
                this.Exit();

            // D1 and D2 are checked on every frame while held, so holding a key changes LoopCount
            // by one per update (60 per second). D1 never takes it below zero.
            KeyboardState state = Keyboard.GetState();
            if (state.IsKeyDown(Keys.D1))
            {
                if (status.LoopCount > 0)
                {
                    status.LoopCount -= 1;
                }
            }
            if (state.IsKeyDown(Keys.D2))
            {
                status.LoopCount++;
            }

            mbbg.Update();

            // Only the running scene is advanced. In the game scene the order is score, player
            // bullets, player, enemy bullets, enemies, stage, so enemy bullets run their hit tests
            // after the player has updated this frame.
            switch(parentClass)
            {
                case (int)CLASS_CODE.TitleClass:
                    if (mbTitle != null)
                    {
                        mbTitle.Update();
                    }
                    break;
                case (int)CLASS_CODE.GameClass:
                    if (drawScore != null)
                    {
                        drawScore.Update();
                    }
                    if (myBullet != null)
                    {
                        myBullet.Update(gameTime);
                    }
                    if (mbPlayer != null)
                    {
                        mbPlayer.Update(gameTime);
                    }
                    if (enemyBullet != null)
                    {
                        enemyBullet.Update(gameTime);
                    }
                    if (mbEnemy != null)
                    {
                        mbEnemy.Update();
                    }
                    if (mbStage != null)
                    {
                        mbStage.Update();
                    }
                    // These counters advance only on game-scene frames, not on the title screen.
                    status.timer++;
                    status.sequence++;
                    break;
            }

            // This loop runs after the scene update, so a scene that sets nextClass during its
            // Update is replaced in the same frame, and the new scene first updates on the next
            // one. A nextClass value with no case below is simply adopted as parentClass, with
            // nothing built.
            while (parentClass != nextClass)
            {
                switch (nextClass)
                {
                    case (int)CLASS_CODE.TitleClass:
                        // Each scene object is constructed and loaded only once, while Initialize
                        // runs on every entry to reset it.
                        if (mbTitle == null)
                        {
                            mbTitle = new MBTitle(this);
                            mbTitle.LoadContent();
                        }
                        mbTitle.Initialize();
                        // Both cues are stopped so the previous track is ended before the new one
                        // starts.
                        if (cueTitle != null)
                        {
                            cueTitle.Stop(AudioStopOptions.AsAuthored);
                        }
                        if (cueGame != null)
                        {
                            cueGame.Stop(AudioStopOptions.AsAuthored);
                        }
                        cueTitle = soundBank.GetCue("title");
                        cueTitle.Play();
                        break;
                    case (int)CLASS_CODE.GameClass:
                        if (drawScore == null)
                        {
                            drawScore = new MBDrawScore(this);
                            drawScore.LoadContent();
                        }
                        drawScore.Initialize();
                        // The player is created before the enemy bullets, whose Update reads
                        // game.mbPlayer for hit tests.
                        if (mbPlayer == null)
                        {
                            mbPlayer = new MBPlayer(this);
                            mbPlayer.LoadContent();
                        }
                        mbPlayer.Initialize();
                        if (mbEnemy == null)
                        {
                            mbEnemy = new MBEnemy(this);
                            mbEnemy.LoadContent();
                            // The integer overloads size each slot pool once: 256 enemies, 32
                            // player bullets and 5000 enemy bullets. The parameterless Initialize
                            // then resets the existing slots on each entry.
                            mbEnemy.Initialize(256);
                        }
                        mbEnemy.Initialize();
                        if (myBullet == null)
                        {
                            myBullet = new MBMyBullet(this);
                            myBullet.LoadContent();
                            myBullet.Initialize(32);
                        }
                        myBullet.Initialize();
                        if (enemyBullet == null)
                        {
                            enemyBullet = new MBBullet(this);
                            enemyBullet.Initialize(5000);
                        }
                        enemyBullet.Initialize();
                        // Unlike the other objects, the enemy bullet texture is loaded again on
                        // every entry into the game scene, after its slots are reset.
                        enemyBullet.LoadContent();
                        if (mbStage == null)
                        {
                            mbStage = new MBStage(this);
                            mbStage.LoadContent();
                        }
                        mbStage.Initialize();
                        if (cueTitle != null)
                        {
                            cueTitle.Stop(AudioStopOptions.AsAuthored);
                        }
                        if (cueGame != null)
                        {
                            cueGame.Stop(AudioStopOptions.AsAuthored);
                        }
                        cueGame = soundBank.GetCue("game");
                        cueGame.Play();
                        // status is reset last, after every game object has been initialized.
                        status.Initialize();
                        break;
                }
                parentClass = nextClass;
            }

            // Effects are updated in every scene, unlike the other scene objects.
            effectSprite.Update();

            // The XACT engine is updated once per frame so that cue playback and stops take
            // effect.
            audioEngine.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            mbbg.Render();

            // The game scene draws back to front: player, enemies, effects, enemy bullets, player
            // bullets, stage, then the score on top. Effects are only drawn here, even though they
            // update in every scene.
            switch (parentClass)
            {
                case (int)CLASS_CODE.TitleClass:
                    if (mbTitle != null)
                    {
                        mbTitle.Render();
                    }
                    break;
                case (int)CLASS_CODE.GameClass:
                    if (mbPlayer != null)
                    {
                        mbPlayer.Render(gameTime);
                    }
                    if (mbEnemy != null)
                    {
                        mbEnemy.Render();
                    }
                    if (effectSprite != null)
                    {
                        effectSprite.Render();
                    }
                    if (enemyBullet != null)
                    {
                        enemyBullet.Render(gameTime);
                    }
                    if (myBullet != null)
                    {
                        myBullet.Render(gameTime);
                    }
                    if (mbStage != null)
                    {
                        mbStage.Render();
                    }
                    if (drawScore != null)
                    {
                        drawScore.Render();
                    }
                    break;
            }

            // Counting happens in Draw, so the figure reflects rendered frames rather than
            // updates.
            fps.Count(gameTime);
            fps.Render();

            base.Draw(gameTime);
        }
    }
}
