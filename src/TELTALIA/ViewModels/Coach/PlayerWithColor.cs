using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// A player dragged into a line, drawn in the colour of the line.
    /// </summary>
    public class PlayerWithColor : Player
    {
        public LineColor Color { get; private set; }

        public PlayerWithColor(Player player, LineColor color)
        {
            Id = player.Id;
            FirstName = player.FirstName;
            LastName = player.LastName;
            Block = player.Block;
            Position = player.Position;
            StickSide = player.StickSide;
            Phone = player.Phone;
            Number = player.Number;
            Color = color;
        }
    }
}
