using UnityEngine;

public enum TimeLineState
{
    NOT_TOUCHED,
    TOUCHED
}
