/*
 * Hosts a single GameScreen on a fixed 1920x1080 back buffer and drives it each frame: timers
 * first, then input, then the screen's update, then drawing. Widgets reach timers, sound and
 * content managers through the IWidgetManager members this class provides. LoadContent builds the
 * sprite batch and sound manager before it creates, initializes and loads the screen, so these
 * already exist once the screen starts. The mouse only adds a tap on the frame the left button
 * goes down while the window is active, and the gesture list handed on is always empty.
 */
using System.Collections.Generic;
using Aztec.GameScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core;
using RENNONEX.Core.Interfaces;

namespace Aztec
{
    /// <summary>
    /// The game: it hands timers, sound and content to the widgets, and runs the game screen on a
    /// 1920x1080 back buffer with a stencil. A mouse click counts as a tap.
    /// </summary>
    public class AztecGame : Game, IWidgetManager
    {
        /// <summary>
        /// Each name gets its own ContentManager on the shared root directory, so assets loaded
        /// under one name are cached and unloaded apart from the others.
        /// </summary>
        private readonly Dictionary<string, ContentManager> contents = new Dictionary<string, ContentManager>();

        private SpriteBatch spriteBatch;

        /// <summary>
        /// Left button state from the previous frame, so a held button yields one tap and not one
        /// per frame.
        /// </summary>
        private ButtonState lastButton = ButtonState.Released;

        public AztecGame()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1920;
            graphics.PreferredBackBufferHeight = 1080;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        public TimerManager Timer { get; } = new TimerManager();

        public SoundManager SoundManager { get; private set; }

        public bool InGameLoading { get; set; }

        public Rectangle ScreenRect
        {
            // Fixed layout size, returned whatever the real window size is.
            get { return new Rectangle(0, 0, 1920, 1080); }
        }

        public GameScreen Screen { get; private set; }

        /// <summary>
        /// One content manager per name, made on the first request.
        /// </summary>
        public ContentManager ContentByName(string name)
        {
            // The lock keeps concurrent callers from creating two managers for the same name.
            lock (contents)
            {
                if (!contents.TryGetValue(name, out ContentManager content))
                {
                    content = new ContentManager(Services, Content.RootDirectory);
                    contents[name] = content;
                }
                return content;
            }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            SoundManager = new SoundManager(ContentByName("sounds"));
            Screen = new GameScreen(this);
            Screen.Initialize();
            Screen.LoadContent(Content);
        }

        protected override void Update(GameTime gameTime)
        {
            // Timers advance before the screen runs, so checks made during this frame see the time
            // already counted down.
            Timer.Update(gameTime);
            MouseState mouse = Mouse.GetState();
            TouchCollection touches = TouchPanel.GetState();
            if (IsActive && mouse.LeftButton == ButtonState.Pressed && lastButton == ButtonState.Released)
            {
                // The synthetic tap replaces the whole touch state for this frame, so a real touch
                // in the same frame is dropped.
                touches = new TouchCollection(new[] { new TouchLocation(0, TouchLocationState.Pressed, mouse.Position.ToVector2()) });
            }
            // Stored even while the window is inactive, so a button held down when focus returns
            // gives no tap.
            lastButton = mouse.LeftButton;
            Screen.HandleInput(touches, new List<GestureSample>());
            Screen.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            Screen.Draw(spriteBatch);
            base.Draw(gameTime);
        }
    }
}
