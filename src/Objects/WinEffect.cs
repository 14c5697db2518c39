using System;
using Microsoft.Xna.Framework;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Widgets;

namespace Aztec.Objects
{
    /// <summary>
    /// An effect that runs from Start to Stop and counts the time since it started.
    /// </summary>
    public abstract class WinEffect : Widget
    {
        protected TimeSpan time;

        protected bool running;

        protected WinEffect(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public void Start()
        {
            time = TimeSpan.Zero;
            running = true;
        }

        public virtual void Stop()
        {
            running = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (running)
            {
                time += gameTime.ElapsedGameTime;
            }
            base.Update(gameTime);
        }
    }
}
