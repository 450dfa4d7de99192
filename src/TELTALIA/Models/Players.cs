namespace TELTALIA.Models
{
    /// <summary>
    /// Number of goalies, defense and offense players a drill needs.
    /// </summary>
    public class Players : ObservableEntity
    {
        private int _goalie;
        private int _defense;
        private int _offense;

        public int Goalie { get { return _goalie; } set { Set(ref _goalie, value); } }
        public int Defense { get { return _defense; } set { Set(ref _defense, value); } }
        public int Offense { get { return _offense; } set { Set(ref _offense, value); } }
    }
}
