using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace RENNONEX.Core.Interfaces
{
    public interface IWidget
    {
    }

    /// <summary>
    /// What the game hands to its widgets: timers, sound, named content managers and the
    /// 1920x1080 screen the layout is made for.
    /// </summary>
    public interface IWidgetManager
    {
        TimerManager Timer { get; }

        SoundManager SoundManager { get; }

        bool InGameLoading { get; set; }

        Rectangle ScreenRect { get; }

        ContentManager ContentByName(string name);
    }
}
