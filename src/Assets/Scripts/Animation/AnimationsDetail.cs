//Zeitfenster um einen Wegpunkt, in dem das Modell eine Bewegung (Pass, Schuss, Drehung) zeigt
public class AnimationsDetail
{
    public AnimationsDetail(float parStartTime, float parEndTime, SpielerWegpunkt parWegpunkt)
    {
        StartTime = parStartTime;
        EndTime = parEndTime;
        ReferenzSpielerWegpunkt = parWegpunkt;
    }

    public float StartTime { get; private set; }
    public float EndTime { get; private set; }
    public SpielerWegpunkt ReferenzSpielerWegpunkt { get; private set; }
    /// <summary>
    /// Reads through the waypoint's SpielerEvent on every access, so a null waypoint or event
    /// throws here rather than in the constructor.
    /// </summary>
    public OnIceEventType SpielerEventType { get { return ReferenzSpielerWegpunkt.SpielerEvent.OnIceEventType; } }
}
