namespace Aztec.Logic
{
    /// <summary>
    /// 2..15 are the ordinary symbols; Person1 and Person2 are the top and bottom half of one
    /// figure two rows tall. The value is also the symbol's rectangle in the symbol sheet.
    /// </summary>
    public enum SlotSymbol
    {
        Wild = 0,
        Scatter = 1,
        Nine = 2,
        Ten = 3,
        Jack = 4,
        Queen = 5,
        King = 6,
        Ace = 7,
        Snake = 8,
        Frog = 9,
        Jaguar = 10,
        Eagle = 11,
        Mask = 12,
        Idol = 13,
        Person1 = 14,
        Person2 = 15,
        Mystery = 16
    }

    public enum SlotMachineState
    {
        Ready,
        Starting,
        Spinning,
        Finished,
        WinlineIntroStart,
        WinlineIntro,
        Animation
    }
}
