namespace Aztec.Logic
{
    public enum SlotAnimationType
    {
        None,
        Scatter,
        Wild,
        Person1,
        Person2,
        Symbol
    }

    public static class AnimationHelper
    {
        /// <summary>
        /// The animation a winning symbol plays; the ordinary symbols share one, and so does a
        /// Wild when wildAsSymbol. A Mystery has none.
        /// </summary>
        public static SlotAnimationType WinPatternToType(SlotSymbol symbol, bool wildAsSymbol)
        {
            switch (symbol)
            {
                case SlotSymbol.Scatter:
                    return SlotAnimationType.Scatter;
                case SlotSymbol.Wild:
                    return wildAsSymbol ? SlotAnimationType.Symbol : SlotAnimationType.Wild;
                case SlotSymbol.Person1:
                    return SlotAnimationType.Person1;
                case SlotSymbol.Person2:
                    return SlotAnimationType.Person2;
                case SlotSymbol.Mystery:
                    return SlotAnimationType.None;
                default:
                    return SlotAnimationType.Symbol;
            }
        }
    }
}
