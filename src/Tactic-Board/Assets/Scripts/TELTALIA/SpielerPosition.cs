using UnityEngine;
using UnityEngine.UI;

public enum SpielerPosition{
    STURM,
    VERTEIDIGUNG,
    TORHUETER,
    COACH
}
