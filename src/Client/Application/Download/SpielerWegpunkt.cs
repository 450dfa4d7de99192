using UnityEngine;

//Ein Punkt auf dem Laufweg eines Spielers mit Zeit und Event
[System.Serializable]
public class SpielerWegpunkt
{
    public SpielerWegpunkt()
    {
        SpielerEvent = new SpielerEvent();
    }

    public SpielerWegpunkt(short parIndex, Vector3 parPosition, float parKoerperRotation, bool parVorwaerts, float parTiming, SpielerEvent parSpielerEvent)
    {
        Index = parIndex;
        Position = parPosition;
        KoerperRotation = parKoerperRotation;
        Vorwaerts = parVorwaerts;
        Timing = parTiming;
        SpielerEvent = parSpielerEvent;
    }

    public short Index { get; set; }
    public Vector3 Position { get; set; }
    public float KoerperRotation { get; set; }
    public bool Vorwaerts { get; set; }
    public float Timing { get; set; }
    public SpielerEvent SpielerEvent { get; set; }

    public SpielerWegpunkt CloneMe()
    {
        return new SpielerWegpunkt(Index, Position, KoerperRotation, Vorwaerts, Timing, SpielerEvent.CloneMe());
    }

    //wo die Kelle des Stocks liegt, wenn der Spieler hier mit seiner Koerperrotation steht
    public Vector3 GetKellenPosition()
    {
        return Position + Quaternion.Euler(0, KoerperRotation, 0) * new Vector3(0, 0, 0.8f);
    }
}
