/*
 * Animates one reel of either board. Spin stores the reel's column of the stop matrix and scrolls
 * random symbols until its time runs out; the reel then takes the stored symbols and raises
 * OnStop. After the stop, StartMystery or SwitchWild prepare replacement symbols. Draw's overlay
 * pass fades these in over 800 ms, and then Update writes them into the reel. The lights and
 * animated flags decide which rows are darkened or left to SlotAnimations.
 */
using System;
using Aztec.Logic;
using Aztec.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.RNG;
using RENNONEX.Core.SpriteBatchExt;
using RENNONEX.Core.Widgets;
using SpriteSheetRuntime;

namespace Aztec.Reels
{
    /// <summary>
    /// One reel: it spins, stops on its column of the stop matrix, and after the stop may reveal
    /// its mystery symbols or turn wild, fading the new symbols in.
    /// </summary>
    public class SlotLine : Widget
    {
        private static readonly TimeSpan SpinTime = TimeSpan.FromMilliseconds(500);

        private static readonly TimeSpan ScaleTime = TimeSpan.FromMilliseconds(200);

        private static readonly TimeSpan ChangeTime = TimeSpan.FromMilliseconds(800);

        /// <summary>
        /// Speed is set in rows, not pixels. At 20 rows a second a main reel moves 3600 px/s, and a
        /// second-board reel with 81 px rows moves 1620 px/s.
        /// </summary>
        private const float RowsPerSecond = 20f;

        private readonly Slotmachine slotmachine;

        private readonly int index;

        /// <summary>
        /// 4 rows on main-board reels, 12 on the second board.
        /// </summary>
        private readonly int rows;

        /// <summary>
        /// The visible rows are 1..rows; 0 is the symbol scrolling in from above.
        /// </summary>
        private readonly SlotSymbol[] slots;

        /// <summary>
        /// The column the reel will land on, copied in by Spin.
        /// </summary>
        private readonly SlotSymbol[] target;

        /// <summary>
        /// Replacement symbols for the mystery reveal or the wild transfer, one per visible row.
        /// </summary>
        private readonly SlotSymbol[] changed;

        /// <summary>
        /// Sized for the largest reel, and only the first rows entries are read. The constructor
        /// starts every row lit.
        /// </summary>
        private readonly bool[] lights = new bool[ReelInfo.ReelCount];

        private readonly bool[] animated = new bool[ReelInfo.ReelCount];

        private Texture2D blank;

        private Texture2D background;

        private Texture2D featureBackground;

        /// <summary>
        /// Pixels the strip has scrolled past the current row. It stays below one row height while
        /// spinning.
        /// </summary>
        private float offset;

        private TimeSpan spinLeft;

        private TimeSpan changeLeft;

        private bool spinning;

        /// <summary>
        /// Starts true, so a reel that has never spun counts as stopped.
        /// </summary>
        private bool stopped = true;

        private bool scatterlight;

        /// <summary>
        /// Set while a mystery reveal is fading in, and cleared when the replacements are written.
        /// </summary>
        private bool mystery;

        private bool wildTransfering;

        public event EventHandler OnStop;

        public SlotLine(IWidgetManager manager, Slotmachine slotmachine, int index)
            : base(manager, slotmachine)
        {
            this.slotmachine = slotmachine;
            this.index = index;
            rows = ReelInfo.Rows(index + 1);
            slots = new SlotSymbol[rows + 1];
            target = new SlotSymbol[rows];
            changed = new SlotSymbol[rows];
            Array.Fill(lights, true);
        }

        public bool Stopped
        {
            get { return stopped; }
        }

        public bool Mystery
        {
            get { return mystery; }
        }

        public bool WildTransfering
        {
            get { return wildTransfering; }
        }

        public int SlotX
        {
            get { return (int)Position.X; }
        }

        public int SlotY(int row)
        {
            return (int)Position.Y + row * ReelInfo.ScaledHeight(index + 1);
        }

        /// <summary>
        /// The screen rectangle of a row, moved while the machine shakes.
        /// </summary>
        public Rectangle Place(int row)
        {
            Vector2 shake = slotmachine.Shaking ? slotmachine.ShakingValue : Vector2.Zero;
            return new Rectangle(SlotX + (int)shake.X, SlotY(row) + (int)shake.Y, ReelInfo.ScaledWidth(index + 1), ReelInfo.ScaledHeight(index + 1));
        }

        /// <summary>
        /// The symbol shown in a row.
        /// </summary>
        public SlotSymbol Symbol(int row)
        {
            return slots[row + 1];
        }

        public override void LoadContent(ContentManager content)
        {
            blank = content.Load<Texture2D>("Core/Textures/blank");
            background = content.Load<Texture2D>("Games/Aztec/Textures/reelbackground");
            base.LoadContent(content);
        }

        public override void UnLoadContent()
        {
            blank = null;
            background = null;
            featureBackground = null;
        }

        public void LoadFeatureContent(ContentManager content)
        {
            featureBackground = content.Load<Texture2D>("Games/Aztec/Textures/Feature/reelbackground");
        }

        public void UnloadFeatureContent()
        {
            featureBackground = null;
        }

        /// <summary>
        /// Spins until it stops on its column of matrix; the larger scale, the later.
        /// </summary>
        public void Spin(SlotMatrix matrix, int scale, bool scatterlight)
        {
            for (int row = 0; row < rows; row++)
            {
                target[row] = matrix.GetValues(index, row);
            }
            // Each step of scale adds 200 ms, so scale 3 gives 500 + 600 = 1100 ms of spinning.
            spinLeft = SpinTime + ScaleTime * scale;
            this.scatterlight = scatterlight;
            spinning = true;
            stopped = false;
        }

        public void Stop()
        {
            // Leaves the spin running; the next Update sees no time left and lands on the target.
            spinLeft = TimeSpan.Zero;
        }

        public void Restore(SlotMatrix matrix)
        {
            for (int row = 0; row < rows; row++)
            {
                // Writes the visible rows only; the incoming slot 0 keeps whatever it held.
                slots[row + 1] = matrix.GetValues(index, row);
            }
        }

        /// <summary>
        /// Shows a random window of the reel's base strip.
        /// </summary>
        public void GenerateSlots()
        {
            int[] strip = slotmachine.PARSheet.Strips[index];
            // For example, on a 30-symbol strip with stop 28 and four rows, slots gets strip
            // positions 28, 29, 0, 1 and 2.
            int stop = CasinoRNG.GetNumber(0, strip.Length - 1);
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = (SlotSymbol)strip[(stop + i) % strip.Length];
            }
        }

        /// <summary>
        /// Reveals the Mystery symbols shown as the symbol the slot machine drew, unless the reel
        /// is turning wild.
        /// </summary>
        public void StartMystery()
        {
            // A reel turning wild keeps its wild transfer, and no mystery reveal is prepared.
            if (wildTransfering)
            {
                return;
            }
            for (int row = 0; row < rows; row++)
            {
                // Rows that are not Mystery copy their own symbol, so the overlay skips them.
                changed[row] = slots[row + 1] == SlotSymbol.Mystery ? slotmachine.mysterySymbol : slots[row + 1];
                mystery |= slots[row + 1] == SlotSymbol.Mystery;
            }
            // If the reel shows no Mystery, no countdown starts and nothing fades in.
            if (mystery)
            {
                changeLeft = ChangeTime;
            }
        }

        public void SwitchWild()
        {
            // Every row turns wild whatever it shows; rows that are already wild draw no fade.
            Array.Fill(changed, SlotSymbol.Wild);
            wildTransfering = true;
            changeLeft = ChangeTime;
        }

        public void SwitchLight(int row, bool on)
        {
            lights[row] = on;
        }

        /// <summary>
        /// An animated row is drawn by SlotAnimations instead.
        /// </summary>
        public void SetAnimation(int row, bool on)
        {
            animated[row] = on;
        }

        public override void Update(GameTime gameTime)
        {
            if (spinning)
            {
                // At 60 updates a second, a main reel moves 3600 / 60 = 60 px per frame.
                offset += (float)gameTime.ElapsedGameTime.TotalSeconds * RowsPerSecond * ReelInfo.ScaledHeight(index + 1);
                while (offset >= ReelInfo.ScaledHeight(index + 1))
                {
                    offset -= ReelInfo.ScaledHeight(index + 1);
                    // Each whole row scrolled shifts every symbol one slot down and drops the
                    // bottom one. A random symbol between Nine and Idol then enters at slot 0.
                    // Array.Copy handles the overlapping ranges as if they were copied through a
                    // buffer.
                    Array.Copy(slots, 0, slots, 1, rows);
                    slots[0] = (SlotSymbol)CasinoRNG.GetNumber((int)SlotSymbol.Nine, (int)SlotSymbol.Idol);
                }
                spinLeft -= gameTime.ElapsedGameTime;
                if (spinLeft <= TimeSpan.Zero)
                {
                    // Landing ignores the scrolled symbols: the target replaces the visible rows
                    // and the offset snaps to zero, so the reel stops exactly aligned.
                    Array.Copy(target, 0, slots, 1, rows);
                    offset = 0;
                    spinning = false;
                    stopped = true;
                    // Raised on the Update where the spin ends, when Stopped already reads true.
                    OnStop?.Invoke(this, EventArgs.Empty);
                }
            }

            if (changeLeft > TimeSpan.Zero)
            {
                // The countdown runs independently of spinning. Once the 800 ms elapse, the
                // replacements become the reel's real symbols and both flags clear.
                changeLeft -= gameTime.ElapsedGameTime;
                if (changeLeft <= TimeSpan.Zero)
                {
                    Array.Copy(changed, 0, slots, 1, rows);
                    mystery = false;
                    wildTransfering = false;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Without overlay: the reel background and its symbols; with overlay: the symbols that a
        /// mystery reveal or a wild transfer fades in.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, bool overlay)
        {
            // Draws into a batch the caller has already begun.
            SpriteSheet symbols = slotmachine.sheetSymbols;
            if (!overlay)
            {
                Rectangle reel = Place(0);
                reel.Height *= rows;
                // The feature background replaces the normal one while it is loaded.
                spriteBatch.Draw(featureBackground ?? background, reel, FadeColor);
                for (int i = 0; i < slots.Length; i++)
                {
                    // Slot 0, the incoming symbol, has no row to animate, so it is always drawn.
                    if (i > 0 && animated[i - 1])
                    {
                        continue;
                    }
                    // Slot i is drawn at row i - 1, so slot 0 sits one row above the reel. Adding
                    // offset slides everything down until the next shift.
                    Rectangle place = Place(i - 1);
                    place.Y += (int)offset;
                    spriteBatch.Draw(symbols.Texture, place, symbols.SourceRectangle((int)slots[i]), FadeColor);
                }
            }
            else if (changeLeft > TimeSpan.Zero)
            {
                // The fraction of the change that is done. With 200 ms of 800 left, the new
                // symbols are drawn at 0.75 strength over the old ones.
                float amount = 1f - (float)(changeLeft / ChangeTime);
                for (int row = 0; row < rows; row++)
                {
                    if (changed[row] != slots[row + 1])
                    {
                        spriteBatch.Draw(symbols.Texture, Place(row), symbols.SourceRectangle((int)changed[row]), FadeColor * amount);
                    }
                }
            }
        }

        /// <summary>
        /// Darkens the rows whose light is off.
        /// </summary>
        public void DrawLight(SpriteBatch spriteBatch, bool overlay)
        {
            for (int row = 0; row < rows; row++)
            {
                if (!lights[row])
                {
                    spriteBatch.Draw(blank, Place(row), Color.Black * 0.6f);
                }
            }
        }

        /// <summary>
        /// While a reel spins with its scatter light on, a pulsing frame marks it and the scatter
        /// reel-run music plays.
        /// </summary>
        public void DrawScatterReelRun(SpriteBatch spriteBatch)
        {
            if (!spinning || !scatterlight)
            {
                return;
            }
            // The slot machine is asked to play the reel-run music on every call while the frame
            // shows.
            slotmachine.PlayScatterReelRun();
            Rectangle reel = Place(0);
            reel.Height *= rows;
            // Grows the framed area 6 px beyond the reel on every side.
            reel.Inflate(6, 6);
            // The gold pulses as the remaining spin time counts down, about twice a second (12
            // rad/s).
            Color color = Color.Gold * (0.6f + 0.4f * (float)Math.Sin(spinLeft.TotalSeconds * 12));
            SpriteBatchExtension.Begin(spriteBatch);
            SpriteBatchExtension.DrawFrame(spriteBatch, blank, reel, 6, color);
            spriteBatch.End();
        }
    }
}
