namespace Heavy_Payload
{
    /// <summary>
    /// What a unit on the map does: Enemy.SelectTactic moves it by its pattern, and a Level holds
    /// its mission's objectives.
    /// </summary>
    public class Objective
    {
        public enum Patterns
        {
            Static,
            CircleCW,
            CircleCCW,
            OvalCW,
            OvalCCW,
            Waiting,
            Chasing
        }
    }
}
