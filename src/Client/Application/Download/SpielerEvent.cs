//Was ein Spieler an einem Wegpunkt tut; IconIndex/LinienIndex zeigen auf seine Notation (-1 = keine)
[System.Serializable]
public class SpielerEvent
{
    /// <summary>
    /// A default event is plain skating with no puck, icon, line or view focus, all set to -1.
    /// </summary>
    public SpielerEvent() : this(OnIceEventType.SKATE, -1, -1, -1, -1f) { }

    public SpielerEvent(OnIceEventType parType, short parPuckID, short parIconIndex, short parLinienIndex, float parBlickRotation)
    {
        OnIceEventType = parType;
        BeteiligtePuckID = parPuckID;
        IconIndex = parIconIndex;
        LinienIndex = parLinienIndex;
        BlickRotation = parBlickRotation;
    }

    public OnIceEventType OnIceEventType { get; set; }
    public short BeteiligtePuckID { get; set; }
    public short IconIndex { get; set; }
    public short LinienIndex { get; set; }
    public float BlickRotation { get; set; }

    public SpielerEvent CloneMe()
    {
        // All properties are value types, so the copy shares nothing with the original.
        return (SpielerEvent)MemberwiseClone();
    }

    public bool GetNotationIstIcon()
    {
        return IconIndex != -1;
    }

    public bool GetIstEnde()
    {
        return OnIceEventType == OnIceEventType.ENDE;
    }

    public bool HatPuck()
    {
        return BeteiligtePuckID != -1;
    }

    public bool GetHatBlickFokus()
    {
        // Compares exactly against -1f, the value SetBlickRotationToDefault writes; any other
        // angle, 0 included, counts as a focus.
        return BlickRotation != -1f;
    }

    public void SetBlickRotationToDefault()
    {
        BlickRotation = -1f;
    }

    //Puck verlaesst den Stock
    public bool IstPuckAbgabeEvent()
    {
        // Seven event kinds count as a release; every other kind, SKATE and ENDE included, returns
        // false.
        switch (OnIceEventType)
        {
            case OnIceEventType.PASS:
            case OnIceEventType.SCHUSS_GEZOGEN:
            case OnIceEventType.SCHUSS_SLAP:
            case OnIceEventType.SCHUSS_SNAP:
            case OnIceEventType.SCHUSS_BACKHAND:
            case OnIceEventType.PUCK_DUMP_IN:
            case OnIceEventType.PUCK_DROP:
                return true;
            default:
                return false;
        }
    }

    //das End-Icon wird wieder ein Punkt auf der Laufweg-Linie
    public void EndEventWiederInSkate(short parLinienIndex)
    {
        // Clearing the icon and setting a line index makes both GetNotationIstIcon and GetIstEnde
        // return false afterwards.
        OnIceEventType = OnIceEventType.SKATE;
        IconIndex = -1;
        LinienIndex = parLinienIndex;
    }
}
