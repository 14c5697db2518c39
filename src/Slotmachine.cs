/*
 * Runs a ten-reel slot game widget through a per-frame state machine. Start draws and scores a
 * result, and Update then moves slotState from Starting through Spinning, Finished and the
 * win-line intro to Animation; the win-line callbacks return it to Ready. Reels 0-4 form the main
 * grid and reels 5-9 a second grid, and wild teasers paired with the first five reels switch cells
 * of reel 5 + i to wild. When every reel stops on a win, animation content is loaded on a
 * thread-pool thread while Update waits on volatile flags, and then the win effects, symbol
 * animations and events start. Draw renders the board, marks the reel areas in the stencil buffer
 * and clips the reels to them before drawing overlays on top.
 */
using Aztec.Core.Particles;
using Aztec.Logic;
using Aztec.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.RNG;
using RENNONEX.Core.SpriteBatchExt;
using RENNONEX.Core.Widgets;
using RENNONEX.Objects;
using SpriteSheetRuntime;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Aztec.Reels
{
    public class Slotmachine : Widget
    {
        #region "Members"

        /// <summary>
        /// Board sprite sheet: frame 0 is stretched over the screen rectangle and frames 1 and 2
        /// are drawn at fixed positions in Draw.
        /// </summary>
        private SpriteSheet gameBoard;

        /// <summary>
        /// Reel data, sized 10 by 12 in Initialize and passed to SlotMatrix.Generate by Start for
        /// every spin.
        /// </summary>
        private PARS parSheet = new PARS();

        private Texture2D header;

        /// <summary>
        /// Feature header and bonus-reels texture exist only between LoadFeatureContent and
        /// UnloadFeatureContent; while either is null, Draw falls back to the normal header.
        /// </summary>
        private Texture2D header_feature;

        private Texture2D bonus_reels;

        /// <summary>
        /// Drawn split in two: the left half beside the main reels and the right half beside the
        /// second grid.
        /// </summary>
        private Texture2D reels_winlines;        

        /// <summary>
        /// Music asset started by PlaySoundReelRun outside the feature and stopped by
        /// StopReelRunSound when all reels stop or on Stop.
        /// </summary>
        private string reelrunAsset = "reelrun";

        public bool AutoStart = false;

        /// <summary>
        /// Remaining free games; Start decrements it once on every spin made while the feature is
        /// on.
        /// </summary>
        public int FreeGames = 0;

        /// <summary>
        /// While true, Update rerolls ShakingValue every frame and Draw paints black rectangles
        /// over every reel area.
        /// </summary>
        public bool Shaking = false;

        /// <summary>
        /// Random offset with each axis from CasinoRNG.GetNumberRange(-6, 6), renewed on each
        /// Update while Shaking is set.
        /// </summary>
        public Vector2 ShakingValue = new Vector2();

        internal SpriteSheet sheetSymbols;

        private List<SlotLine> slotLines;

        public List<SlotLine> SlotLines
        {
            get { return slotLines; }
        }

        /// <summary>
        /// Result of the current spin from Start; once the main reels stop, Update writes the
        /// mystery symbol and the teaser wilds into it.
        /// </summary>
        private SlotMatrix stopValues;

        /// <summary>
        /// Copy of the last base-game result; feature spins leave it untouched, so RestoreReels
        /// puts back the reels shown before the free games.
        /// </summary>
        private SlotMatrix oldStopValues;

        private PayLines payLines;               

        public PayLines PayLines
        {
            get { return payLines; }
        }

        /// <summary>
        /// Filled by payLines.ToSlotMap in Start; StartSlotAnimationByMap builds its own local map
        /// of the same 10 by 12 shape instead.
        /// </summary>
        private int[,] animationMap;

        private SlotMachineState slotState;

        private WinLines winLines;       

        /// <summary>
        /// Set in the Finished state when the spin has a win alert or a scatter win; it makes the
        /// intro and Animation states wait on the animation_wait timer.
        /// </summary>
        private bool winalert;

        private bool headerVisible = true;

        private AnimationPlayer aniPlayer;

        private SlotAnimations slotAnimations;

        private SlotAnimationsOverlay slotAnimationsOverlay;

        /// <summary>
        /// Set once the Animation state has started its effects; Start and Rewin clear it so each
        /// result starts them once.
        /// </summary>
        private volatile bool animationStarted = false;

        private bool stopped = false;

        private bool feature;

        /// <summary>
        /// True while ThreadLoadContent runs; Update skips aniPlayer and winLines and holds the
        /// Spinning state until it clears.
        /// </summary>
        private volatile bool animationLoading=false;

        /// <summary>
        /// Set by LoadSlotAnimations so loading is queued once per result; cleared when the state
        /// moves to Finished.
        /// </summary>
        private volatile bool animationLoadingStarted = false;

        /// <summary>
        /// Set at the end of ThreadLoadContent; UnloadWinAnimations acts only while it is set.
        /// </summary>
        private volatile bool animationLoaded = false;       

        public Player Player { get; set; }

        private bool winLineAnimation;   

        private Texture2D textureBlank;

        private CoinParticles coins;

        private GlowParticles glows;

        private ParticleFireWorks fireworks;

        private WinShineAnimation winshine;

        private WinTextAnimation wintext;

        private FreeGamesMultiplicator multiplier;

        /// <summary>
        /// Both stencil states are built in InitRenderStateObjects and disposed in
        /// ReleaseRenderStateObjects.
        /// </summary>
        private DepthStencilState stencilMask;

        private DepthStencilState stencilTexture;

        /// <summary>
        /// One teaser per main reel; teaser i works on second-grid reel 5 + i.
        /// </summary>
        private SymbolExpandAnimation[] wildteaser = new SymbolExpandAnimation[5];

        /// <summary>
        /// Filled in Start from WildTransfer on a prepared copy of the result and consumed once the
        /// main reels stop.
        /// </summary>
        private bool[] wildteaserFlags = new bool[5];

        #endregion

        #region "Properties"    

        /// <summary>
        /// Frames to wait after all reels stop before LoadSlotAnimations is called; Start sets it
        /// to 3.
        /// </summary>
        private int waitframes = 0;

        public bool Stopped
        {
            get { return stopped; }
        }

        public SlotMachineState SlotState
        {
            get
            {
                return slotState;
            }
        }

        public SlotAnimations SlotAnimations
        {
            get { return slotAnimations; }
        }

        public AnimationPlayer AnimationPlayer
        {
            get { return aniPlayer; }
        }

        public SlotMatrix StopValues
        {
            get { return stopValues; }
        }
       
        public PARS PARSheet
        {
            get { return parSheet; }
        }

        public bool WinlineAnimation
        {
            get { return winLineAnimation; }
        }      

        /// <summary>
        /// Becomes true when the Animation state starts its effects; Start and Rewin clear it.
        /// </summary>
        public bool CanStop
        {
            get { return canstop; }
        }

        /// <summary>
        /// Running sum of wins over a feature run, or just the last spin's win outside the feature.
        /// </summary>
        public int TotalWin
        {
            get { return totalWin; }
        }

        public bool Feature
        {
            get { return feature; }
            set
            {
                // Keeps the paylines' feature mode in step; leaving the feature clears
                // scatterCount, and entering it zeroes spins so the next read of FeatureNeeded
                // draws a fresh countdown.
                feature = value;
                payLines.Feature = value;
                if (!value)
                {
                    scatterCount = 0;
                }
                if (value)
                {
                    spins = 0;
                }
            }
        }

        public CoinParticles Coins
        {
            get { return coins; }
        }

        public GlowParticles Glows
        {
            get { return glows; }
        }

        public ParticleFireWorks Fireworks
        {
            get { return fireworks; }
        }

        public WinShineAnimation Winshine
        {
            get { return winshine; }
        }

        public FeatureDialogbox DialogBox
        {
            get { return dlgBox; }
        }

        public int ScatterCount
        {
            get { return scatterCount; }
        }

        public bool AnimationAborted
        {
            // Reads the abort flag straight from winLines, so it reflects the last
            // AbortWinAnimation that reached it.
            get { return winLines.Aborted; }
        }

        public SpriteSheet SheetSymbols
        {
            get { return sheetSymbols; }
        }

        #endregion

        #region "Events"

        public event EventHandler<WinLineEventArgs> OnLineWin;

        public event EventHandler<WinLineEventArgs> OnLineIntro;

        public event EventHandler OnFinished;

        public event EventHandler OnWin;

        public event EventHandler OnStartWinning;

        public event EventHandler AfterWin;

        public event EventHandler OnWinAlert;

        public event EventHandler OnStopAnimation;

        public event EventHandler OnStopWinAnimation;

        public event EventHandler OnIntroFinished;

        #endregion

        #region "Constructor"

        public Slotmachine(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
            // The reels are created first because SlotAnimations below is given the slotLines
            // list.
            slotLines = new List<SlotLine>();
            InitLines();

            stopValues = new SlotMatrix();
            oldStopValues = new SlotMatrix();           

            payLines = new PayLines();
            animationMap = new int[10, 12];

            aniPlayer = new AnimationPlayer(manager, this);
            aniPlayer.Visible = true;
            slotAnimations = new SlotAnimations(manager, this, aniPlayer, slotLines, this);
            slotAnimations.Visible = true;
            slotAnimationsOverlay = new SlotAnimationsOverlay(manager, this, slotAnimations);
            slotAnimationsOverlay.Visible = true;

            // Win-line callbacks drive the later states: the end of the intro moves to Animation,
            // and the finished callback returns the machine to Ready.
            winLines = new WinLines(manager, this, payLines, slotAnimations, this);
            winLines.Visible = false;
            winLines.OnWinLineAnimation += DoOnWinLineAnimation;
            winLines.OnAnimationFinished += DoOnWinLinesAnimationFinished;
            winLines.OnAnimationStartLoop += DoOnWinLinesAnimationLoopStart;
            winLines.OnIntroFinished += WinLines_OnIntroFinished;
            winLines.OnWinLineIntro += WinLines_OnWinLineIntro;


            coins = new CoinParticles(manager, this);
            coins.Visible = false;           

            glows = new GlowParticles(manager, this);
            glows.Visible = false;

            fireworks = new ParticleFireWorks(manager, this);           

            winshine = new WinShineAnimation(manager, this);
            winshine.Visible = false;
            winshine.Position = new Vector2(368, 650);


            dlgBox = new FeatureDialogbox(manager, this);
            dlgBox.Visible = false;


            wintext = new WinTextAnimation(manager, this);
            wintext.Visible = false;
            wintext.Position = new Vector2(228, 30);

            multiplier = new FreeGamesMultiplicator(manager, this);
            multiplier.Position = new Vector2(1362, 446);
            multiplier.Visible = false;


            // Teasers are indexed by main reel so that the finished handler can map a sender back
            // to reel 5 + i.
            for (int i = wildteaser.GetLowerBound(0); i <= wildteaser.GetUpperBound(0); i++)
            {
                wildteaser[i] = new SymbolExpandAnimation(manager, this, this, i);
                wildteaser[i].OnFinished +=Slotmachine_OnWildTeaserFinished;
            }

           
        }

        /// <summary>
        /// Relays each win-line intro from winLines with this slot machine as the sender.
        /// </summary>
        private void WinLines_OnWinLineIntro(object sender, WinLineEventArgs e)
        {
            if (OnLineIntro != null)
            {
                OnLineIntro(this, e);
            }
            
        }

        public void ShowHeader(bool value)
        {
            headerVisible = value;
        }

        /// <summary>
        /// Runs when winLines finishes the intro: it moves to Animation and gives that state a 200
        /// ms animation_wait, and it starts every mapped symbol animation with force set, not just
        /// scatters.
        /// </summary>
        private void WinLines_OnIntroFinished(object sender, EventArgs e)
        {
            if (OnIntroFinished != null)
            {
                OnIntroFinished(this, EventArgs.Empty);
            }

            slotState = SlotMachineState.Animation;

            manager.Timer.ResetTimerState("animation_wait");
            manager.Timer.StartTimer("animation_wait", TimeSpan.FromMilliseconds(200));

            StartSlotAnimationByMap(true);

            // The header stays visible for scatter wins or without a win alert; otherwise it is
            // hidden until StopSlotAnimation shows it again.
            ShowHeader(payLines.ScatterWin || !payLines.WinAlert);

            // The multiplier runs only on a colossal win during the feature, matching the content
            // ThreadLoadContent loads for it.
            if (Feature && payLines.ColossalWin)
            {
                multiplier.Start();
            }

        }

        /// <summary>
        /// Finds which teaser finished and switches reel 5 + i to wild; a sender that is none of
        /// the teasers changes nothing.
        /// </summary>
        private void Slotmachine_OnWildTeaserFinished(object sender, EventArgs e)
        {
            
            for (int i = 0; i < 5; i++)
            {                
                if (wildteaser[i] == sender)
                {
                    SlotLines[5 + i].SwitchWild();
                    return;
                }
            }
        }



        #endregion

        #region "Methods"

        public override void Initialize()
        {
            // Same 10 by 12 shape as the animation maps used below.
            PARSheet.Initialize(10, 12);
            // Default durations only; the state machine restarts these timers with its own
            // durations.
            manager.Timer.AddTimer("finished_wait", TimeSpan.FromMilliseconds(320));
            manager.Timer.AddTimer("animation_wait", TimeSpan.FromSeconds(2));
            manager.Timer.AddTimer("animation_delay", TimeSpan.FromMilliseconds(500));

            foreach (SlotLine line in slotLines)
            {
                line.Initialize();
            }

            base.Initialize();
        }

        public override void LoadContent(ContentManager content)
        {
            sheetSymbols = content.Load<SpriteSheet>("Games/Aztec/Symbols/symbols");
            foreach (SlotLine line in slotLines)
            {
                line.LoadContent(content);
            }
            aniPlayer.LoadAll();

            textureBlank = content.Load<Texture2D>("Core/Textures/blank");

            gameBoard = content.Load<SpriteSheet>("Games/Aztec/Backgrounds/background");

            header = content.Load<Texture2D>("Games/Aztec/Textures/header");

            reels_winlines = content.Load<Texture2D>("Games/Aztec/Textures/reelwinlines");

            
            
            
            // Stencil states are created here and released in UnLoadContent.
            InitRenderStateObjects();
            base.LoadContent(content);
        }

        public override void UnLoadContent()
        {
            gameBoard = null;           
            header = null;            
            textureBlank = null;
            sheetSymbols = null;
            reels_winlines = null;
          
            foreach (SlotLine line in slotLines)
            {
                line.UnLoadContent();
            }

            slotAnimations.UnLoadContent();
            aniPlayer.UnLoadContent();
        
            ReleaseRenderStateObjects();
        }

        public void ShowFeatureBackground(bool value)
        {
        }


        public override void Update(GameTime gameTime)
        {
            // These child widgets are updated explicitly on every frame, whatever the state.
            dlgBox.Update(gameTime);
            wintext.Update(gameTime);
            multiplier.Update(gameTime);
            
            foreach (SymbolExpandAnimation a in wildteaser)
            {
                a.Update(gameTime);
            }

            foreach (SlotLine line in slotLines)
            {
                line.Update(gameTime);
            }

            // While ThreadLoadContent is filling aniPlayer and winLines, they are not updated.
            if (!animationLoading)
            {
                aniPlayer.Update(gameTime);
                winLines.Update(gameTime);
            }

            if (Shaking)
            {
                ShakingValue = new Vector2(
                    CasinoRNG.GetNumberRange(-6, 6), 
                    CasinoRNG.GetNumberRange(-6, 6));
            }

            // Starting lasts one frame: StartSlotsSpinning spins every reel and switches to
            // Spinning.
            if (slotState == SlotMachineState.Starting)
            {
                StartSlotsSpinning();
            }

            if (slotState == SlotMachineState.Spinning)
            {
                // This first check covers only the five main reels, so teasers can start while the
                // second grid is still spinning.
                bool spinning = false;
                for (int i = 0; i < 5; i++)
                {
                    if (!slotLines[i].Stopped)
                    {
                        spinning = true;
                        break;
                    }
                }
                if (!spinning)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        // Each flag is cleared after its teaser starts, so a teaser fires once per
                        // result, and the same reel 5 + i is switched to wild in stopValues.
                        if(wildteaserFlags[i])
                        {
                            wildteaser[i].Start(TimeSpan.FromMilliseconds(400));
                            wildteaserFlags[i] = false;
                            stopValues.SwitchWild( 5 + i);
                            wildteasertriggered = true;
                        }
                    }
                    // The teaser music plays once for the frame in which any teaser started.
                    if (wildteasertriggered)
                    {
                        manager.SoundManager.PlayMusic("wildteaser", false);
                        wildteasertriggered = false;
                    }

                    // Runs on every frame in which the main reels are stopped and the state is
                    // still Spinning.
                    stopValues.PrepareMystery(mysterySymbol);
                }


                // The second check covers all ten reels.
                spinning = false;
                foreach (SlotLine line in slotLines)
                {
                    if (!line.Stopped)
                    {
                        spinning = true;
                        break;
                    }
                }
                if (!spinning)
                {
                    // The reel-run music is stopped once per spin; Start clears reelrunstopped.
                    if (!reelrunstopped)
                    {
                        StopReelRunSound();
                        reelrunstopped = true;
                    }
                    // First phase after all reels stop: count down waitframes (three frames after
                    // Start), then queue loading. The early return also skips base.Update for
                    // those frames.
                    if (!animationLoadingStarted)
                    {                        
                        if (waitframes > 0)
                        {
                            waitframes--;
                            return;
                        }

                        LoadSlotAnimations();
                    }
                    else
                    {
                        // Second phase: wait for the pool thread to finish, then move to Finished
                        // and start the mystery reveal.
                        if (animationLoading) return;

                        slotState = SlotMachineState.Finished;
                        animationLoadingStarted = false;
                        StartMystery();

                        // Delay before the win starts: 1000 ms for a mystery, 620 ms for a win
                        // with three or more scatters, 420 ms for other wins, 520 ms for a losing
                        // feature spin and 320 ms otherwise.
                        if (stopValues.Mystery)
                        {
                            manager.Timer.StartTimer("finished_wait",TimeSpan.FromMilliseconds(1000));
                        }
                        else if (payLines.WinCount > 0)
                        {
                            if (scatterCount >= 3)
                            {
                                manager.Timer.StartTimer("finished_wait", TimeSpan.FromMilliseconds(620));
                            }
                            else
                            {
                                manager.Timer.StartTimer("finished_wait", TimeSpan.FromMilliseconds(420));
                            }
                        }
                        else if (Feature)
                        {
                            manager.Timer.StartTimer("finished_wait", TimeSpan.FromMilliseconds(520));
                        }
                        else
                        {
                            manager.Timer.StartTimer("finished_wait", TimeSpan.FromMilliseconds(320));
                        }
                    }
                }
            }

            if (slotState == SlotMachineState.Finished)
            {
                // Waits while teasers or mystery reveals run; the return skips the rest of Update,
                // including base.Update.
                if (WildTransfering || Mystery) return;

                if (manager.Timer.CheckTimerState("finished_wait"))
                {
                    if (payLines.WinCount != 0)
                    {
                        this.DoWin();
                        // With force false only scatter cells animate now; the other symbols start
                        // when the intro finishes.
                        StartSlotAnimationByMap(false);

                        // Scatter wins skip the win-line intro and go straight to Animation.
                        if (payLines.ScatterWin)
                        {
                            slotState = SlotMachineState.Animation;
                        }
                        else
                        {
                            slotState = SlotMachineState.WinlineIntroStart;
                        }

                        winalert = payLines.WinAlert || payLines.ScatterWin;

                        if (winalert)
                        {
                            // Shakes only with at most two scatters; for example, a scatter win
                            // with three scatters plays the alert without shaking.
                            Shaking = scatterCount <= 2;

                            manager.SoundManager.PlaySound("winalert", false);
                            // animation_wait holds the next state for 1800 ms while the alert
                            // plays.
                            manager.Timer.StartTimer("animation_wait", TimeSpan.FromMilliseconds(1800));
                            DoWinAlert();
                        }
                    }
                    else
                    {
                        // A spin with no win finishes at once, raising OnFinished and returning to
                        // Ready.
                        DoOnWinLinesAnimationFinished(this, EventArgs.Empty);
                    }
                }
            }

            if (slotState == SlotMachineState.WinlineIntroStart)
            {
                // The alert timer is waited for only when this result had an alert.
                if (!winalert || manager.Timer.CheckTimerState("animation_wait"))
                {
                    if (!animationStarted)
                    {                        
                        if (Feature)
                        {
                            // Stores the song position in the GameScreen's loop_Position; the cast
                            // throws if Parent is not a GameScreen.
                            manager.SoundManager.StopSong(ref ((GameScreens.GameScreen)Parent).loop_Position);
                        }

                        // The state then waits in WinlineIntro until WinLines_OnIntroFinished
                        // moves it on.
                        winLines.PlayAnimation(Feature, true);
                        slotState = SlotMachineState.WinlineIntro;
                        Shaking = false;
                    }
                }
            }

            if (slotState == SlotMachineState.Animation)
            {
                if (!winalert || manager.Timer.CheckTimerState("animation_wait"))
                {
                    if (!animationStarted)
                    {
                        Shaking = false;
                        // Full win effects run only for an alert that is not a scatter win;
                        // ThreadLoadContent loaded them when WinAlert was set.
                        if (winalert && !payLines.ScatterWin)
                        {
                            wintext.Start();
                            coins.Start();
                            glows.Start();
                            fireworks.StartWin();
                            winshine.Start();

                        }

                        // Scatter wins play the win lines here because they skipped the intro; the
                        // second argument is true only with more than one win.
                        if (payLines.ScatterWin)
                        {
                            winLines.PlayAnimation(Feature, payLines.WinCount > 1);
                        }

                        animationStarted = true;
                        DoOnStartWinning();
                        canstop = true;
                    }
                }
            }

            base.Update(gameTime);
        }        

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Background pass: board, win-line strips, frames and the header, all tinted by
            // FadeColor.
            SpriteBatchExtension.Begin(spriteBatch);            
            try
            {
                spriteBatch.Draw(gameBoard.Texture, manager.ScreenRect, gameBoard.SourceRectangle(0), FadeColor);

                // Left half of the strip texture at x 105, then its right half at x 1190.
                spriteBatch.Draw(reels_winlines, new Vector2(105, 473), new Rectangle(0, 0, reels_winlines.Width / 2, reels_winlines.Height), FadeColor);
                spriteBatch.Draw(reels_winlines, new Vector2(1190, 473), new Rectangle(reels_winlines.Width / 2, 0, reels_winlines.Width / 2, reels_winlines.Height), FadeColor);

                spriteBatch.Draw(gameBoard.Texture, new Vector2(174, 218),gameBoard.SourceRectangle(1), FadeColor);
                spriteBatch.Draw(gameBoard.Texture, new Vector2(1260, 5), gameBoard.SourceRectangle(2), FadeColor);


                if (headerVisible)
                {
                    // The feature header and bonus-reels text need both textures loaded; otherwise
                    // the normal header is drawn.
                    if (Feature && showBonusHeader )
                    {
                        if (header_feature != null && bonus_reels != null)
                        {
                            spriteBatch.Draw(header_feature, new Vector2(204, 15), FadeColor);

                            spriteBatch.Draw(bonus_reels, new Vector2(796, 178), FadeColor);
                        }
                        else
                        {
                            spriteBatch.Draw(header, new Vector2(424, -6), FadeColor);
                        }
                    }
                    else
                    {
                        spriteBatch.Draw(header, new Vector2(424, -6), FadeColor);
                    }
                } 
                
            }
            finally
            {
                spriteBatch.End();
            }

            // While shaking, black rectangles are drawn over every reel area before the reels
            // themselves.
            if (Shaking)
            {
                SpriteBatchExtension.Begin(spriteBatch);
                try
                {
                    for(int i = 0; i < slotLines.Count; i++)
                    {
                        // Reel area: x from SlotX, top from SlotY(0), scaled width, and
                        // ScaledHeight times 4 for reels 0-4 or times 12 for reels 5-9; ReelInfo
                        // is indexed from 1.
                        Rectangle rect = new Rectangle(slotLines[i].SlotX, slotLines[i].SlotY(0), ReelInfo.ScaledWidth(i + 1), ReelInfo.ScaledHeight(i + 1) * ((i < 5) ? 4 : 12));

                        spriteBatch.Draw(textureBlank, rect, Color.Black);

                        
                    }
                }
                finally
                {
                    spriteBatch.End();
                }


            }

          

            // Mask pass: with stencilMask, every pixel of these transparent rectangles writes 1 to
            // the stencil buffer, marking the reel areas.
            SpriteBatchExtension.Begin(spriteBatch, SpriteSortMode.Deferred, null, null, stencilMask, null);
            try
            {
                for (int i = 0; i < slotLines.Count; i++)
                {
                    Rectangle rect = new Rectangle(slotLines[i].SlotX, slotLines[i].SlotY(0), ReelInfo.ScaledWidth(i + 1), ReelInfo.ScaledHeight(i + 1) * ((i < 5) ? 4 : 12));

                    spriteBatch.Draw(textureBlank, rect, Color.Transparent);
                }

            }
            finally
            {
                spriteBatch.End();
            }


            // With stencilTexture only pixels whose stencil is 1 pass, so reel content outside the
            // marked areas is cut off.
            SpriteBatchExtension.Begin(spriteBatch, SpriteSortMode.Deferred, null, null, stencilTexture, null);
            try
            {
                foreach (SlotLine line in slotLines)
                {
                    line.Draw(spriteBatch, false);
                }
            }
            finally
            {
                spriteBatch.End();
            }

            // Second clipped pass draws each reel with the true flag and then its lights, again
            // limited to the marked areas.
            SpriteBatchExtension.Begin(spriteBatch, SpriteSortMode.Deferred, null, null, stencilTexture, null);
            try
            {
                foreach (SlotLine line in slotLines)
                {
                    line.Draw(spriteBatch, true);
                }

                foreach (SlotLine line in slotLines)
                {
                    line.DrawLight(spriteBatch, false);
                }
            }
            finally
            {
                spriteBatch.End();
            }


            // Drawn after the stencil batches have ended, on top of the clipped reels.
            foreach (SlotLine line in slotLines)
            {
                line.DrawScatterReelRun(spriteBatch);
            }

            if (winLines.Visible)
            {
                winLines.Draw(spriteBatch);
            }

           

            slotAnimations.DrawOverlay(spriteBatch);

            foreach (SymbolExpandAnimation a in wildteaser)
            {
                a.Draw(spriteBatch);
            }
            
            wintext.Draw(spriteBatch);
            multiplier.Draw(spriteBatch);

            
            // The dialog box is drawn last, above every other layer, and only while visible.
            if(dlgBox.Visible)
            {
                dlgBox.Draw(spriteBatch);
            }
            
        }

        public override void HandleInput(TouchCollection touchState, List<GestureSample> gestures)
        {
            base.HandleInput(touchState, gestures);
        }

        public override void FadeInTransition(TimeSpan time)
        {
            foreach (SlotLine line in slotLines)
            {
                line.FadeInTransition(time);
            }

            base.FadeInTransition(time);

        }
        public override void FadeOutTransition(TimeSpan time)
        {
            foreach (SlotLine line in slotLines)
            {
                line.FadeOutTransition(time);
            }
            base.FadeOutTransition(time);
        }

        protected override void DoInitWidget()
        {
            base.DoInitWidget();
        }

        protected void InitLines()
        {
            // Main reels 0-4 start at x 185, y 229. Each next reel moves right by its scaled width
            // plus 18 scaled pixels; for example, a width of 200 at scale 1 gives a step of 218.
            int x = 185;
            for (int i = 0; i < 5; i++)
            {
                int y = 229;
                SlotLine line = new SlotLine(manager, this, i);
                line.Position = new Vector2(x, y) + ReelInfo.ReelOffset;
                line.Visible = false;
                line.OnStop += DoOnSlotStop;
                slotLines.Add(line);
                x += (int)(ReelInfo.ScaledWidth(i + 1) + 18 * ReelInfo.Scale(i + 1));
            }

            // The second grid, reels 5-9, starts at x 1267, y 12 with the same spacing rule.
            x = 1267;
            for (int i = 5; i < 10; i++)
            {
                int y = 12;
                SlotLine line = new SlotLine(manager, this, i);
                line.Position = new Vector2(x, y) + ReelInfo.ReelOffset;
                line.Visible = false;
                line.OnStop += DoOnSlotStop;
                slotLines.Add(line);
                x += (int)(ReelInfo.ScaledWidth(i + 1) + 18 * ReelInfo.Scale(i + 1));
            }
        }       

        protected void UnloadWinAnimations() 
        {
            // Acts only after a completed load: it stops the win lines and symbol animations
            // before unloading the winanimation content they were loaded from, then forces a
            // garbage collection.
            if (animationLoaded)
            {
               winLines.StopAnimation();
                StopSlotAnimation();
                manager.ContentByName("winanimation").Unload();
                GC.Collect();
            }
        }

        #endregion

        #region "Target Events"      

        public void Start()
        {
            // These two flags are cleared on every call, even when the state check below rejects
            // the spin.
            scatterreelrun = false;
            canstop = false;
            // Ignored unless Ready, so a call during a spin or a win animation changes nothing
            // else.
            if (slotState == SlotMachineState.Ready)
            {
                waitframes = 3;


                // The current bet is copied into the paylines before scoring.
                payLines.Einsatz = this.Player.Logic.Einsatz;
                stopValues.Generate(parSheet, feature);
                // Win, scatter and teaser figures come from a copy prepared with true and with the
                // mystery symbol applied; stopValues receives the mystery symbol and wilds later,
                // in Update.
                stopValues.Prepare(false);

                SlotMatrix stopValuesTemp = new SlotMatrix();


                stopValues.CopyTo(stopValuesTemp);
                stopValuesTemp.Prepare(true);

                // Redraws until the symbol is neither Person1 nor Person2.
                do
                {
                    mysterySymbol = (SlotSymbol)CasinoRNG.GetNumber(2, 15);
                }
                while (mysterySymbol == SlotSymbol.Person1 || mysterySymbol == SlotSymbol.Person2);
  
                stopValuesTemp.PrepareMystery(mysterySymbol);

                for (int i = 0; i < 5; i++)
                {                    
                    wildteaserFlags[i] = stopValuesTemp.WildTransfer(i);                    
                }
                wildteasertriggered = false;
              
                

                // Only base-game results are saved for RestoreReels.
                if (!feature)
                {
                    stopValues.CopyTo(oldStopValues);
                }

                

                scatterCount = stopValuesTemp.ScatterCount;

                payLines.CalculateWinning(stopValuesTemp);
                int newWin = this.PayLines.CalcTotalWin();

                // Win as a multiple of the bet: 400 on a bet of 10 gives 40, so SuperBigWin; above
                // 50 gives MegaBigWin, and 30 or less stays BigWin. With a zero bet, a positive
                // win gives infinity (MegaBigWin) and no win gives NaN (BigWin).
                float factor = (float)newWin / this.Player.Logic.Einsatz;

                wintext.WinType = WinTextType.BigWin;
                if (factor > 50)
                {
                    wintext.WinType = WinTextType.MegaBigWin;
                }
                else if (factor > 30)
                {
                    wintext.WinType = WinTextType.SuperBigWin;
                }
                  
                

                // In the feature, wins accumulate over the free games; outside it, totalWin holds
                // only this spin.
                if (feature)
                {
                    totalWin += newWin;
                }
                else
                {
                    totalWin = newWin;
                }

                payLines.ToSlotMap(ref animationMap, feature);

                slotState = SlotMachineState.Starting;
                
               
                animationStarted = false;

                stopped = false;
                reelrunstopped = false;

                if (feature)
                {
                    // The free game is counted before the player is told to refresh its free-game
                    // display.
                    FreeGames--;
                }

                Player.ActionUpdateFreispiele();
            }
        }

        /// <summary>
        /// Limits PlayScatterReelRun to one start per spin; Start clears it.
        /// </summary>
        bool scatterreelrun = false;

        bool reelrunstopped = false;

        /// <summary>
        /// Set by StartSlotAnimationByMap; StopSlotAnimation tears down only while it is set.
        /// </summary>
        bool animationEnabled = false;

        bool canstop = false;

        int totalWin = 0;

        /// <summary>
        /// Scatter count from the prepared copy in Start; cleared when the feature ends.
        /// </summary>
        int scatterCount = 0;

        /// <summary>
        /// Works only while Spinning and only once per spin: it stops every reel, both reel-run
        /// sounds and plays the stop sound.
        /// </summary>
        public void Stop()
        {
            if (slotState == SlotMachineState.Spinning && !stopped)
            {
                foreach (SlotLine line in slotLines)
                {
                    line.Stop();
                }
                stopped = true;
                StopReelRunSound();
                manager.SoundManager.StopMusic("scatterreelrun");
                manager.SoundManager.PlaySound("reelstop",false);
            }
        }

        /// <summary>
        /// Sets each reel's spin length. The scale grows by one per reel, so later reels stop later;
        /// after reels 3, 4, 6 or 8 with two or more scatters so far (and no wild transfer on the
        /// next reel) the next reel gets an extra 2 (or 3 after reel 4 with more than two scatters)
        /// and a scatter light.
        /// </summary>
        protected void StartSlotsSpinning()
        {
            // Trace with two scatters up to reel 3 and no wild transfer on reel 4: reels 0-3 spin
            // at 1 to 4, scale becomes 5 and then 7, and reel 4 spins at 7 with its light on.
            int scale = 1;
            bool scatterlight = false;

            SlotMatrix stopValuesTemp = new SlotMatrix();

            this.StopValues.CopyTo(stopValuesTemp);
            // Scatter and wild-transfer checks use a prepared copy, so stopValues itself is not
            // changed here.
            stopValuesTemp.Prepare(true);

            Action<int> IncreaseScale = new Action<int>((col) =>
            {
                scale++;
            });

            for (int i = 0; i < this.SlotLines.Count; i++)
            {
                slotLines[i].Spin(stopValues, scale, scatterlight);                

                if (!scatterlight)
                {
                    // Reel 4 skips the increment when more than two scatters are counted up to it;
                    // case 4 may then add 3 instead.
                    if (i < this.SlotLines.Count - 1)
                    {
                        if (i != 4 || stopValuesTemp.ScatterCountToLine(i) <= 2)
                        {
                            IncreaseScale(i);
                        }
                    }

                }
                else
                {
                    // The light applies to one reel only, and after a lit reel 4 no increment is
                    // made.
                    scatterlight = false;
                    if (i < this.SlotLines.Count - 1)
                    {

                        if (i != 4)
                        {
                            IncreaseScale(i);
                        }
                    }

                }
                // Checked after any increment just made, so the extra 2 or 3 stacks on top of it
                // for the next reel.
                switch (i)
                {
                    case 3:                        
                    case 4:
                    case 6:
                    case 8:

                    if (stopValuesTemp.ScatterCountToLine(i) >= 2 && !stopValuesTemp.WildTransfer(i + 1))
                    {
                        if (i == 4 && stopValuesTemp.ScatterCountToLine(i) > 2)
                        {
                            scale = scale + 3;
                        }
                        else
                        {
                            scale = scale + 2;
                        }
                        scatterlight = true;
                    }

            break;
        }
            }

            // Reel-run music starts only outside the feature; see PlaySoundReelRun.
            slotState = SlotMachineState.Spinning;
            PlaySoundReelRun();
            
        }

        /// <summary>
        /// Marks loading as started even with no wins; animationLoading then stays false, and the
        /// next Update moves straight to Finished.
        /// </summary>
        public void LoadSlotAnimations()
        {
            animationLoadingStarted = true;
            if (payLines.WinCount > 0)
            {
                
                animationLoaded = false;
                animationLoading = true;
                manager.InGameLoading = true;
                ThreadPool.QueueUserWorkItem(this.ThreadLoadContent);
            }

            
        }

        /// <summary>
        /// Runs on a thread-pool thread. animationLoaded is set before animationLoading clears, so
        /// when Update sees loading end, the loaded flag is already true.
        /// </summary>
        protected void ThreadLoadContent(object stateInfo)
        {
            // Effect content is loaded only for a win alert, which is also the only case in which
            // the Animation state starts these effects.
            if (payLines.WinAlert)
            {
                wintext.ManualLoadContent(manager.ContentByName("winanimation"));

                coins.ManualLoadContent(manager.ContentByName("winanimation"));
                glows.ManualLoadContent(manager.ContentByName("winanimation"));
                fireworks.ManualLoadContent(manager.ContentByName("winanimation"));
                winshine.ManualLoadContent(manager.ContentByName("winanimation"));
            }

            if (Feature && payLines.ColossalWin)
            {
                multiplier.LoadContent(manager.ContentByName("winanimation"));
            }

                aniPlayer.AddFromPayLines(payLines, this);
                aniPlayer.StartLoading();

               
                winLines.StartLoading();


                


                animationLoaded = true;
                animationLoading = false;
                manager.InGameLoading = false;
            
        }

        /// <summary>
        /// Builds a fresh 10 by 12 map, passing true when there are more than two scatters or in
        /// the feature, and animates the symbol stopValues holds at each nonzero cell. With force
        /// false only Scatter animations start, and a map value above 1 sets Animate's last flag.
        /// </summary>
        public void StartSlotAnimationByMap(bool force)
        {           
            int[,] animationMap = new int[10, 12];
            payLines.ToAnimationMap(ref animationMap, scatterCount > 2 || Feature);

            for (int slotIndex = animationMap.GetLowerBound(0); slotIndex <= animationMap.GetUpperBound(0); slotIndex++)
            {
                for (int displayIndex = animationMap.GetLowerBound(1); displayIndex <= animationMap.GetUpperBound(1); displayIndex++)
                {
                    
                    if (animationMap[slotIndex, displayIndex]!= 0)
                    {
                        SlotAnimationType animationType = AnimationHelper.WinPatternToType(
                            stopValues.GetValues(slotIndex, displayIndex), false);

                        if ((animationType == SlotAnimationType.Scatter || force) &&
                            animationType != SlotAnimationType.None)
                        {
                            slotAnimations.Animate(slotIndex, displayIndex, animationType, false, animationMap[slotIndex, displayIndex] > 1);
                            slotLines[slotIndex].SetAnimation(displayIndex, true);

                            // Person1 and Person2 animate as a pair: Person1 also animates the
                            // cell below it as Person2, and Person2 the cell above it as Person1,
                            // within rows 0-11.
                            if (animationType == SlotAnimationType.Person1)
                            {
                                int newdisplayIndex = displayIndex + 1;
                                if (newdisplayIndex < 12)
                                {
                                    slotAnimations.Animate(slotIndex, newdisplayIndex, SlotAnimationType.Person2, false, false);
                                    slotLines[slotIndex].SetAnimation(newdisplayIndex, true);
                                }
                            }
                            else if(animationType == SlotAnimationType.Person2)
                            {
                                int newdisplayIndex = displayIndex - 1;
                                if (newdisplayIndex > -1)
                                {
                                    slotAnimations.Animate(slotIndex, newdisplayIndex, SlotAnimationType.Person1, false, false);
                                    slotLines[slotIndex].SetAnimation(newdisplayIndex, true);
                                }
                            }
                        }
                    }
                }
            }


            slotAnimations.Enabled = true;
            animationEnabled = true;
        }

        /// <summary>
        /// Lights exactly the cells in the paylines' map and darkens every other cell of all ten
        /// reels.
        /// </summary>
        public void SwitchLightByMap()
        {
           int[,] animationMap = new int[10, 12];
           payLines.ToAnimationMap(ref animationMap, Feature);

            for (int slotIndex = animationMap.GetLowerBound(0); slotIndex <= animationMap.GetUpperBound(0); slotIndex++)
            {
                for (int displayIndex = animationMap.GetLowerBound(1); displayIndex <= animationMap.GetUpperBound(1); displayIndex++)
                {
                    slotLines[slotIndex].SwitchLight(displayIndex, animationMap[slotIndex, displayIndex] != 0);
                }
            }
        }

        /// <summary>
        /// Same as SwitchLightByMap, but lights only the cells of one payline.
        /// </summary>
        public void SwitchLightByLine(PayLine line, bool feature)
        {
            int[,] animationMap = new int[10, 12];
            line.ToAnimationMap(ref animationMap, true, feature);

            for (int slotIndex = animationMap.GetLowerBound(0); slotIndex <= animationMap.GetUpperBound(0); slotIndex++)
            {
                for (int displayIndex = animationMap.GetLowerBound(1); displayIndex <= animationMap.GetUpperBound(1); displayIndex++)
                {
                    slotLines[slotIndex].SwitchLight(displayIndex, animationMap[slotIndex, displayIndex] != 0);
                }
            }
            
        }

        public void StopWinLineAnimation()
        {
            winLines.StopAnimation();
        }

        /// <summary>
        /// Puts every reel back to the last base-game result saved by Start.
        /// </summary>
        public void RestoreReels()
        {
            foreach (SlotLine slotLine in slotLines)
            {
                slotLine.Restore(this.oldStopValues);                
            }
        }

        public void GenerateReels()
        {
            foreach (SlotLine slotLine in slotLines)
            {
                slotLine.GenerateSlots();               
            }
        }

        /// <summary>
        /// Full teardown happens only while animationEnabled is set: cell animations are cleared,
        /// every cell is lit, the effects are stopped and unloaded and OnStopAnimation is raised.
        /// OnStopWinAnimation and showing the header happen on every call.
        /// </summary>
        public void StopSlotAnimation()
        {
            
           
            if (animationEnabled)
            {
                foreach (SlotLine slotLine in slotLines)
                {
                    for (int i = 0; i < ReelInfo.ReelCount; i++)
                    {
                        slotLine.SetAnimation(i, false);
                        slotLine.SwitchLight(i, true);
                    }
                   
                }
               
                slotAnimations.Enabled = false;
                slotAnimations.Reset();
                

                aniPlayer.UnloadAnimations();




                winLines.UnLoadContent();

                wintext.Stop();
                coins.Stop();
                glows.Stop();
                fireworks.Stop();
                winshine.Stop();
                multiplier.Stop();

                coins.UnLoadContent();
                glows.UnLoadContent();
                wintext.UnLoadContent();
                fireworks.UnLoadContent();
                winshine.UnLoadContent();
                multiplier.UnLoadContent();

                               
                if (OnStopAnimation != null)
                {
                    OnStopAnimation(this,EventArgs.Empty);
                }

                animationEnabled = false;
            }
            if (OnStopWinAnimation != null)
            {
                OnStopWinAnimation(this, EventArgs.Empty);
            }

            ShowHeader(true);
            
        }

        /// <summary>
        /// Touches only display rows 0-2 of each reel.
        /// </summary>
        public void SwitchLight(bool value)
        {
            foreach (SlotLine slotLine in slotLines)
            {
                for (int i = 0; i < 3; i++)
                {
                    slotLine.SwitchLight(i, value);
                }
            }
        }

        public void StopWinAnimation()
        {           
            UnloadWinAnimations();
        }

        /// <summary>
        /// Ignored in the Finished state, before the win lines have started.
        /// </summary>
        public void AbortWinAnimation(bool autostart)
        {
            if (slotState != SlotMachineState.Finished)
            {
                winLines.AbortAnimation(autostart);
            }
        }

        /// <summary>
        /// Adds the current paylines' win again and re-enters Spinning with the reels already
        /// stopped. Since animationLoadingStarted was cleared and waitframes is normally 0, the
        /// next Update reloads the animations and repeats Finished and the win states.
        /// </summary>
        public void Rewin()
        {
            canstop = false;
            totalWin += payLines.CalcTotalWin();
            animationStarted = false;
            slotState = SlotMachineState.Spinning;

        }

        /// <summary>
        /// Loads per-reel feature content, the dialog box and the two feature textures Draw checks
        /// for null.
        /// </summary>
        public void LoadFeatureContent(ContentManager content)
        {
            foreach (SlotLine slotLine in slotLines)
            {
                slotLine.LoadFeatureContent(content);

            }
            dlgBox.ManualLoadContent(content);
            

            header_feature = content.Load< Texture2D>("Games/Aztec/Textures/Feature/header_feature");
            bonus_reels = content.Load< Texture2D>("Games/Aztec/Textures/Feature/text_bonusreels");
        }

        public void UnloadFeatureContent()
        {
            foreach (SlotLine slotLine in slotLines)
            {
                slotLine.UnloadFeatureContent();
            }
            dlgBox.UnLoadContent();

            header_feature = null;
            bonus_reels = null;
        }

        bool wildteasertriggered = false;

        /// <summary>
        /// Starts the scatter reel-run music once per spin; Stop ends it.
        /// </summary>
        public void PlayScatterReelRun()
        {
            if (!scatterreelrun)
            {
                manager.SoundManager.PlayMusic("scatterreelrun", false);
                scatterreelrun = true;
            }
        }

        #endregion

        #region Utilities

        protected bool IntersectWith(Vector2 position, Rectangle bounds)
        {
            // Tests a 4 by 4 box placed one pixel up and left of the position; for example, (10,
            // 20) covers x 9-12 and y 19-22.
            Rectangle pos = new Rectangle((int)position.X - 1, (int)position.Y - 1, 4, 4);
            return bounds.Intersects(pos);

        }

        protected void PlaySoundReelRun()
        {
            // Feature spins have no reel-run music.
            if (!Feature)
            {
                manager.SoundManager.PlayMusic(reelrunAsset, false);
            }
        }

        internal void StopReelRunSound()
        {
            manager.SoundManager.StopMusic(reelrunAsset);
        }

        /// <summary>
        /// Event Handler for WinLines Animation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void DoOnWinLineAnimation(object sender, WinLineEventArgs args)
        {
            // Forwards each win line to OnLineWin with this slot machine as the sender.
            DoLineWin(args);
        }

        /// <summary>
        /// Event Handler for Win Lines Animation Finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void DoOnWinLinesAnimationFinished(object sender, EventArgs args)
        {
            // Raises OnFinished before returning to Ready; Update also calls this directly for a
            // spin with no win.
            if (OnFinished != null)
            {
                OnFinished(this, EventArgs.Empty);
            }
            slotState = SlotMachineState.Ready;
        }

        protected void DoOnWinLinesAnimationLoopStart(object sender, EventArgs args)
        {
            // Raised when winLines starts looping its animation, that is, after the first pass
            // through the win lines.
            if (AfterWin != null)
            {
                AfterWin(this, EventArgs.Empty);
            }
            
        }

        protected void DoWin()
        {
            if (OnWin != null)
            {
                OnWin(this, EventArgs.Empty);
            }
        }

        protected void DoOnStartWinning()
        {
            if (OnStartWinning != null)
            {
                OnStartWinning(this, EventArgs.Empty);
            }
        }        

        /// <summary>
        /// Event Handler for Slot Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void DoOnSlotStop(object sender, EventArgs args)
        {
           

        }

        /// <summary>
        /// Event Raiser for Win Line Animation
        /// </summary>
        protected void DoLineWin(WinLineEventArgs args)
        {
            if (OnLineWin != null)
            {
                OnLineWin(this, args);
            }
        }

        protected void DoWinAlert()
        {
            if (OnWinAlert != null)
            {
                OnWinAlert(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Backbuffer and Cleanup

        protected void InitRenderStateObjects()
        {
            // The mask state always passes and replaces the stencil with 1 for every pixel drawn.
            stencilMask = new DepthStencilState();
            stencilMask.StencilEnable = true;
            stencilMask.StencilFunction = CompareFunction.Always;
            stencilMask.StencilPass = StencilOperation.Replace;
            stencilMask.ReferenceStencil = 1;

            // The texture state passes only where the stencil equals 1 and leaves the buffer
            // unchanged, clipping the reels to the areas the mask marked.
            stencilTexture = new DepthStencilState();
            stencilTexture.StencilEnable = true;
            stencilTexture.StencilPass = StencilOperation.Keep;
            stencilTexture.StencilFunction = CompareFunction.Equal;
            stencilTexture.ReferenceStencil = 1;

        }

        protected void ReleaseRenderStateObjects()
        {
            // Disposes only live objects and nulls both fields, so a repeated call does nothing.
            if (stencilMask != null && !stencilMask.IsDisposed)
            {
                stencilMask.Dispose();
            }
            stencilMask = null;

            if (stencilTexture != null && !stencilTexture.IsDisposed)
            {
                stencilTexture.Dispose();
            }
            stencilTexture = null;
         
        }


        #endregion

        /// <summary>
        /// Reading has side effects: a positive count is decremented and returns true on reaching
        /// 0, while a count of 0 draws a new one from GetNumberRange(70, 200) and returns false.
        /// For example, spins 1 goes to 0 and returns true, and the next read starts a fresh count.
        /// </summary>
        protected bool FeatureNeeded
        {
            get 
            {

                if (spins > 0)
                {
                    spins--;

                    if (spins <= 0)
                    {
                        return true;
                    }
                }
                else
                {

                    spins=CasinoRNG.GetNumberRange(70, 200);
               }
                return false; 
            }
        }

        int spins;
        FeatureDialogbox dlgBox;

        /// <summary>
        /// Draw shows the feature header only while this and Feature are both set.
        /// </summary>
        internal bool showBonusHeader = false;


        /// <summary>
        /// True while any teaser is still enabled or any reel reports a wild transfer; the Finished
        /// state waits on it.
        /// </summary>
        protected bool WildTransfering
        {
            get
            {
                foreach (SymbolExpandAnimation a in wildteaser)
                {
                    if (a.Enabled) return true;
                }

                foreach (SlotLine line in slotLines)
                {
                    if (line.WildTransfering) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Picked in Start and applied to stopValues through PrepareMystery once the main reels
        /// stop.
        /// </summary>
        internal SlotSymbol mysterySymbol;
        /// <summary>
        /// Called once per result, when the state moves to Finished, to start each reel's mystery
        /// reveal.
        /// </summary>
        protected void StartMystery()
        {
                       
            foreach (SlotLine line in slotLines)
            {
                line.StartMystery();
            }
        }

        /// <summary>
        /// True while any reel reports a mystery; together with WildTransfering it holds the
        /// Finished state.
        /// </summary>
        protected bool Mystery
        {
            get
            {
                foreach (SlotLine line in this.slotLines)
                {
                    if (line.Mystery) return true;
                }
                return false;
            }
        }       
    }
}
