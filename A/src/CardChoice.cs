namespace A
{
    /// <summary>
    /// Структура для хранения прокладочной карты, выбранной игроком.
    /// </summary>
    public sealed class CardChoice
    {
        public uint Value;
        public bool HasValue;
        public Card Card;

        public CardChoice() { HasValue = false; Value = 0; Card = null; }
        public CardChoice(uint a) : this() { HasValue = true; Value = a; }
        public CardChoice(bool a, uint b) : this() { HasValue = a; Value = b; }
        public CardChoice(bool a, uint b, Card c) : this() { HasValue = a; Value = b; Card = c; }
        public CardChoice(CardChoice a) { HasValue = a.HasValue; Value = a.Value; Card = a.Card; }

        // Другие:
        public CardChoice(Card a) : this() { HasValue = false; Value = 0; Card = a; }
    }
}
