/*
 * Positions with fixed values, grouped by comments: 0 to 8 under hockey, including Coach,
 * Assistant and Parent, and 9 to 11 under ringette.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum PlayerPosition
    {
        //Hockey
        Goaltender = 0,
        LeftDefender = 1,
        RightDefender = 2,
        LeftWing = 3,
        Center = 4,
        RightWing = 5,
        Coach = 6,
        Assistant = 7,
        Parent = 8,

        //Ringette
        Forward = 9,
        Defense = 10,
        DefensiveForward = 11
    }
}
