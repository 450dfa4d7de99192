/*
 * Global enum of four positions; STURM is zero and the default.
 */
using UnityEngine;

public enum SpielerPosition{
    STURM,
    VERTEIDIGUNG,
    TORHUETER,
    COACH
}
