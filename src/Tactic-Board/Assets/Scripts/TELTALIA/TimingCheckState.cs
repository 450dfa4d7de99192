/*
 * Four timing states; INACTIVE is zero, the default when unset.
 */
using UnityEngine;

public enum TimingCheckState{
    INACTIVE, SELECTED, ACTIVE, STAY_FIX
}
