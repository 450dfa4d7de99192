/*
 * Holds one line of a lineup: a name, a colour and six player positions that may each be null,
 * with TeamId tying the line to a team.
 */
using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// A line of a team's lineup: the players on its positions.
    /// </summary>
    public class Line : ObservableEntity
    {
        /// <summary>
        /// Backing fields for the properties whose setters go through Set.
        /// </summary>
        private string _name;
        private LineColor _color;
        private Player _goaltender;
        private Player _leftDefender;
        private Player _rightDefender;
        private Player _leftWing;
        private Player _center;
        private Player _rightWing;

        /// <summary>
        /// Id and TeamId are plain auto-properties and bypass Set.
        /// </summary>
        public Guid Id { get; set; }
        public Guid? TeamId { get; set; }
        /// <summary>
        /// Every setter from here on passes its backing field to ObservableEntity.Set.
        /// </summary>
        public string Name { get { return _name; } set { Set(ref _name, value); } }
        public LineColor Color { get { return _color; } set { Set(ref _color, value); } }
        public Player Goaltender { get { return _goaltender; } set { Set(ref _goaltender, value); } }
        public Player LeftDefender { get { return _leftDefender; } set { Set(ref _leftDefender, value); } }
        public Player RightDefender { get { return _rightDefender; } set { Set(ref _rightDefender, value); } }
        public Player LeftWing { get { return _leftWing; } set { Set(ref _leftWing, value); } }
        public Player Center { get { return _center; } set { Set(ref _center, value); } }
        public Player RightWing { get { return _rightWing; } set { Set(ref _rightWing, value); } }

        public bool IsEmpty
        {
            // Only the six positions count, so a line with a name and a colour but no players is
            // empty.
            get { return Goaltender == null && LeftDefender == null && RightDefender == null && LeftWing == null && Center == null && RightWing == null; }
        }
    }
}
