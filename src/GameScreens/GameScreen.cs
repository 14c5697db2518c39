/*
 * Sets up a Player and a Slotmachine and routes every tap to the machine according to its state.
 * It also handles the end of each spin and keeps the window title up to date. A base-game spin
 * with three or more scatters loads the feature content and shows the dialog; the next tap starts
 * the free games with AutoStart on. After that, Update starts each spin as soon as the machine is
 * Ready. Each finished feature spin can add more games, resumes the feature song, or ends the
 * feature once no free games are left, stopping the song and keeping its place in loop_Position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aztec.Reels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core.Widgets;
using RENNONEX.Objects;

namespace Aztec.GameScreens
{
    /// <summary>
    /// The screen around the slot machine: a tap starts, stops or ends the showing of a spin;
    /// three scatters in the base game open the free games, which then run by themselves.
    /// </summary>
    public class GameScreen : Widget
    {
        /// <summary>
        /// Set as the player's stake, the amount the window title shows.
        /// </summary>
        public const int Stake = 20;

        /// <summary>
        /// Given both when the feature opens and for each later win of three or more scatters.
        /// </summary>
        public const int FreeGamesAwarded = 10;

        private const string FeatureSong = "feature";

        /// <summary>
        /// Where the feature song stood when a win stopped it.
        /// </summary>
        public TimeSpan loop_Position;

        private readonly AztecGame game;

        private readonly Widget[] effects;

        private int win;

        public GameScreen(AztecGame game)
            : base(game, null)
        {
            this.game = game;
            Player = new Player();
            Player.Logic.Einsatz = Stake;
            // Any change the player reports to the free games redraws the title.
            Player.OnUpdateFreispiele += (sender, e) => ShowTitle();
            Slotmachine = new Slotmachine(game, this);
            Slotmachine.Player = Player;
            Slotmachine.OnFinished += Slotmachine_OnFinished;
            // Effects are updated and drawn after the machine, in this order.
            effects = new Widget[] { Slotmachine.Coins, Slotmachine.Glows, Slotmachine.Fireworks, Slotmachine.Winshine };
        }

        public Player Player { get; private set; }

        public Slotmachine Slotmachine { get; private set; }

        public override void Initialize()
        {
            Slotmachine.Initialize();
            base.Initialize();
        }

        public override void LoadContent(ContentManager content)
        {
            Slotmachine.LoadContent(content);
            Slotmachine.GenerateReels();
            Slotmachine.FadeInTransition(TimeSpan.FromSeconds(1));
            ShowTitle();
        }

        public override void Update(GameTime gameTime)
        {
            Slotmachine.Update(gameTime);
            foreach (Widget effect in effects)
            {
                effect.Update(gameTime);
            }
            // Checked every frame, so during the feature a spin starts without a tap as soon as
            // the machine is Ready again.
            if (Slotmachine.AutoStart && Slotmachine.SlotState == Logic.SlotMachineState.Ready)
            {
                Slotmachine.StopWinAnimation();
                Slotmachine.Start();
            }
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Slotmachine.Draw(spriteBatch);
            foreach (Widget effect in effects)
            {
                effect.Draw(spriteBatch);
            }
        }

        public override void HandleInput(TouchCollection touchState, List<GestureSample> gestures)
        {
            // Only touches in the Pressed state count, so a tap acts once and not for every frame
            // it is held or moved.
            if (!touchState.Any(touch => touch.State == TouchLocationState.Pressed))
            {
                return;
            }
            // While the feature dialog shows, any tap starts the free games, whatever the
            // machine's state, and does nothing else.
            if (Slotmachine.DialogBox.Visible)
            {
                StartFeature();
                return;
            }
            switch (Slotmachine.SlotState)
            {
                case Logic.SlotMachineState.Ready:
                    Slotmachine.StopWinAnimation();
                    Slotmachine.Start();
                    break;
                case Logic.SlotMachineState.Spinning:
                    Slotmachine.Stop();
                    break;
                case Logic.SlotMachineState.WinlineIntro:
                case Logic.SlotMachineState.Animation:
                    // A tap during the win showing cuts it short.
                    Slotmachine.AbortWinAnimation(Slotmachine.AutoStart);
                    break;
            }
        }

        private void Slotmachine_OnFinished(object sender, EventArgs e)
        {
            // Kept for the title before the branches below change anything.
            win = Slotmachine.TotalWin;
            if (!Slotmachine.Feature)
            {
                if (Slotmachine.ScatterCount >= 3)
                {
                    // Feature assets go into their own named content manager, apart from the base
                    // content.
                    Slotmachine.LoadFeatureContent(manager.ContentByName("feature"));
                    Slotmachine.DialogBox.Visible = true;
                }
            }
            else
            {
                // For example, 2 games left plus 10 gives 12.
                if (Slotmachine.ScatterCount >= 3)
                {
                    Slotmachine.FreeGames += FreeGamesAwarded;
                }
                if (Slotmachine.FreeGames > 0)
                {
                    // Resumes from the stored position; if the song is still playing, PlaySong
                    // returns without doing anything.
                    manager.SoundManager.PlaySong(FeatureSong, loop_Position);
                }
                else
                {
                    // Reached once FreeGames is zero or less after the counts above.
                    EndFeature();
                }
            }
            ShowTitle();
        }

        private void StartFeature()
        {
            Slotmachine.DialogBox.Visible = false;
            Slotmachine.Feature = true;
            Slotmachine.FreeGames = FreeGamesAwarded;
            Slotmachine.showBonusHeader = true;
            Slotmachine.AutoStart = true;
            // A new feature starts its song from the beginning.
            loop_Position = TimeSpan.Zero;
            manager.SoundManager.PlaySong(FeatureSong, loop_Position);
        }

        private void EndFeature()
        {
            Slotmachine.AutoStart = false;
            Slotmachine.Feature = false;
            Slotmachine.showBonusHeader = false;
            Slotmachine.StopWinAnimation();
            Slotmachine.RestoreReels();
            Slotmachine.UnloadFeatureContent();
            // StopSong writes the current place into loop_Position only if the song is playing.
            manager.SoundManager.StopSong(ref loop_Position);
        }

        private void ShowTitle()
        {
            // With stake 20, win 60 and 7 games left in the feature, this gives "Aztec - stake 20
            // - win 60 - free games left 7".
            game.Window.Title = string.Format("Aztec - stake {0} - win {1}", Player.Logic.Einsatz, win)
                + (Slotmachine.Feature ? string.Format(" - free games left {0}", Slotmachine.FreeGames) : string.Empty);
        }
    }
}
