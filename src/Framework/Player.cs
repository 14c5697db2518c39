using System;

namespace RENNONEX.Objects
{
    public class PlayerLogic
    {
        /// <summary>
        /// The stake of one spin.
        /// </summary>
        public int Einsatz { get; set; }
    }

    public class Player
    {
        public PlayerLogic Logic { get; } = new PlayerLogic();

        public event EventHandler OnUpdateFreispiele;

        /// <summary>
        /// Tells the screen that the count of free games changed.
        /// </summary>
        public void ActionUpdateFreispiele()
        {
            OnUpdateFreispiele?.Invoke(this, EventArgs.Empty);
        }
    }
}
