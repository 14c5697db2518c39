/*
 * Holds the shared manager and an optional parent, and works out a fade factor from the time since
 * the last fade call. Initialize forwards to the DoInitWidget hook, and the remaining virtual
 * members are empty for subclasses to fill. A subclass overriding Update must call the base
 * version, or its fade never moves.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core.Interfaces;

namespace RENNONEX.Core.Widgets
{
    /// <summary>
    /// Base of every element on screen: position, visibility and a fade colour that
    /// FadeInTransition and FadeOutTransition drive over the given time.
    /// </summary>
    public class Widget : IWidget
    {
        protected IWidgetManager manager;

        private TimeSpan fadeTime;
        private TimeSpan fadeElapsed;
        private bool fadeIn = true;

        public Widget(IWidgetManager manager, IWidget parent)
        {
            this.manager = manager;
            Parent = parent;
            Visible = true;
            Enabled = true;
        }

        public IWidget Parent { get; private set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public Vector2 Position { get; set; }

        public Color FadeColor
        {
            get
            {
                // With a 1 s fade and 0.25 s elapsed, amount is 0.25, which gives White*0.25
                // fading in and White*0.75 fading out. A zero fade time, the default, jumps
                // straight to the end state.
                float amount = fadeTime > TimeSpan.Zero ? (float)Math.Min(1.0, fadeElapsed / fadeTime) : 1f;
                return Color.White * (fadeIn ? amount : 1f - amount);
            }
        }

        public virtual void FadeInTransition(TimeSpan time)
        {
            fadeIn = true;
            fadeTime = time;
            fadeElapsed = TimeSpan.Zero;
        }

        public virtual void FadeOutTransition(TimeSpan time)
        {
            fadeIn = false;
            fadeTime = time;
            fadeElapsed = TimeSpan.Zero;
        }

        public virtual void Initialize()
        {
            DoInitWidget();
        }

        protected virtual void DoInitWidget()
        {
        }

        public virtual void LoadContent(ContentManager content)
        {
        }

        public virtual void UnLoadContent()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            // Elapsed time grows whether or not a fade is running; each transition call sets it
            // back to zero.
            fadeElapsed += gameTime.ElapsedGameTime;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        public virtual void HandleInput(TouchCollection touchState, List<GestureSample> gestures)
        {
        }
    }
}
