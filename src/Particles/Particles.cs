/*
 * Runs small particle systems for win effects. On each frame while the effect runs, a subclass's
 * Emit adds particles. Every live particle is then sped up by a shared gravity, moved by its
 * velocity and aged until its Life runs out. Draw renders the particles additively, with alpha
 * falling from full to zero over their life, and Stop ends emission and drops all particles at
 * once. The three subclasses set the asset, gravity and size and supply Emit.
 */
using System;
using System.Collections.Generic;
using Aztec.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.SpriteBatchExt;

namespace Aztec.Core.Particles
{
    /// <summary>
    /// Particles that Emit makes while the effect runs; each moves under gravity and fades out
    /// over its life.
    /// </summary>
    public abstract class Particles : WinEffect
    {
        /// <summary>
        /// Life and Age are in seconds. A particle is removed on the Update where its Age reaches
        /// its Life.
        /// </summary>
        protected class Particle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public Color Color = Color.White;
            public float Life;
            public float Age;
        }

        private readonly string asset;

        private readonly Vector2 gravity;

        private readonly int size;

        private readonly List<Particle> particles = new List<Particle>();

        private Texture2D texture;

        protected Particles(IWidgetManager manager, IWidget parent, string asset, Vector2 gravity, int size)
            : base(manager, parent)
        {
            this.asset = asset;
            this.gravity = gravity;
            this.size = size;
        }

        protected static float Random(float min, float max)
        {
            // Returns a value in [min, max) from the shared generator. For example, Random(-80,
            // 80) with NextDouble 0.25 gives -40.
            return min + (float)System.Random.Shared.NextDouble() * (max - min);
        }

        /// <summary>
        /// Adds the particles of one frame.
        /// </summary>
        protected abstract void Emit(List<Particle> particles);

        public void ManualLoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Games/Aztec/Particles/" + asset);
        }

        public override void UnLoadContent()
        {
            texture = null;
        }

        /// <summary>
        /// Clearing here removes every particle at once instead of letting them fade out.
        /// </summary>
        public override void Stop()
        {
            particles.Clear();
            base.Stop();
        }

        public override void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (running)
            {
                // Emission happens before movement, so new particles move and age on the same
                // frame they appear.
                Emit(particles);
            }
            foreach (Particle particle in particles)
            {
                // Velocity is updated before position, so each step already uses the new speed.
                // With gravity 700 and a 1/60 s frame, a coin gains about 11.7 px/s per frame.
                particle.Velocity += gravity * seconds;
                particle.Position += particle.Velocity * seconds;
                particle.Age += seconds;
            }
            particles.RemoveAll(particle => particle.Age >= particle.Life);
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (texture == null || particles.Count == 0)
            {
                return;
            }
            SpriteBatchExtension.Begin(spriteBatch, SpriteSortMode.Deferred, BlendState.Additive, null, null, null);
            foreach (Particle particle in particles)
            {
                // Alpha falls linearly with age, so a coin 1.25 s into its 2.5 s life is drawn at
                // half strength. Each particle is centred on its Position.
                spriteBatch.Draw(texture, new Rectangle((int)particle.Position.X - size / 2, (int)particle.Position.Y - size / 2, size, size), particle.Color * (1f - particle.Age / particle.Life));
            }
            spriteBatch.End();
        }
    }

    /// <summary>
    /// Coins raining down over the screen.
    /// </summary>
    public class CoinParticles : Particles
    {
        public CoinParticles(IWidgetManager manager, IWidget parent)
            : base(manager, parent, "coin", new Vector2(0, 700), 28)
        {
        }

        protected override void Emit(List<Particle> particles)
        {
            // Adds three coins per Update, so the rain's density follows the update rate: 180
            // coins a second at 60 updates. Coins start 20 px above the top edge, anywhere across
            // the screen width.
            for (int i = 0; i < 3; i++)
            {
                particles.Add(new Particle { Position = new Vector2(Random(0, manager.ScreenRect.Width), -20), Velocity = new Vector2(Random(-80, 80), Random(100, 400)), Life = 2.5f });
            }
        }
    }

    /// <summary>
    /// Glowing sparks rising over the reels.
    /// </summary>
    public class GlowParticles : Particles
    {
        public GlowParticles(IWidgetManager manager, IWidget parent)
            : base(manager, parent, "glow", new Vector2(0, -40), 18)
        {
        }

        protected override void Emit(List<Particle> particles)
        {
            // Adds one spark per Update inside a fixed screen box. The negative gravity keeps
            // accelerating each spark upward.
            particles.Add(new Particle { Position = new Vector2(Random(185, 1160), Random(300, 950)), Velocity = new Vector2(Random(-20, 20), Random(-80, -20)), Life = 1.5f });
        }
    }

    /// <summary>
    /// Bursts of coloured sparks, one every 600 ms.
    /// </summary>
    public class ParticleFireWorks : Particles
    {
        private static readonly Color[] Colors = { Color.Red, Color.Gold, Color.Lime, Color.Cyan, Color.Magenta };

        private TimeSpan nextBurst;

        public ParticleFireWorks(IWidgetManager manager, IWidget parent)
            : base(manager, parent, "firework", new Vector2(0, 150), 8)
        {
        }

        /// <summary>
        /// Resetting the burst clock together with Start's time reset makes the first burst come on
        /// the first Update.
        /// </summary>
        public void StartWin()
        {
            nextBurst = TimeSpan.Zero;
            Start();
        }

        protected override void Emit(List<Particle> particles)
        {
            if (time < nextBurst)
            {
                return;
            }
            // Bursts come every 600 ms of effect time, and a frame that lands between bursts adds
            // nothing.
            nextBurst = time + TimeSpan.FromMilliseconds(600);
            Vector2 center = new Vector2(Random(200, 1700), Random(100, 500));
            Color color = Colors[System.Random.Shared.Next(Colors.Length)];
            // Each burst has 48 sparks, 7.5 degrees apart and all one colour. Each spark gets its
            // own random speed, so the ring spreads unevenly.
            for (int i = 0; i < 48; i++)
            {
                float angle = MathHelper.TwoPi * i / 48;
                particles.Add(new Particle { Position = center, Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * Random(150, 320), Color = color, Life = 1.2f });
            }
        }
    }
}
