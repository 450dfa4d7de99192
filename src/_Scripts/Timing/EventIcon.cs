using UnityEngine;

//Ein Icon auf der Zeitleiste (TimingLine) fuer einen Event-Wegpunkt eines Spielers oder fuer Beginn/Ende
//einer Zeichnung; liegt an der Stelle seiner Zeit. Ausgewaehlt zeigt es seine Details (EventIconDetails).
public class EventIcon : MonoBehaviour
{
    private TimingLine timingLine;
    private SpielerAnimation spielerAnimation;
    private SpielerWegpunkt wegpunkt;
    private DrawElement drawing;
    private short index;

    public void InitForPlayer(TimingLine parTimingLine, SpielerAnimation parSpielerAnimation, SpielerWegpunkt parWegpunkt, short parIndex)
    {
        timingLine = parTimingLine;
        spielerAnimation = parSpielerAnimation;
        wegpunkt = parWegpunkt;
        index = parIndex;
        positionieren(wegpunkt.Timing);
        transform.Find("EventIconDetails").GetComponent<EventIconDetails>().SetupForPlayer(wegpunkt, spielerAnimation.IstWegpunktDerLetzte(wegpunkt.Index));
        transform.Find("EventIconDetails").GetComponent<EventIconDetails>().PlaceOptionsAndNavis();
        SpeedIconPosAndTextAktualisieren();
        EventIconSelected(false);
    }

    //nr 0 = Beginn, 1 = Ende der Zeichnung
    public void InitForDrawing(int nr, TimingLine parTimingLine, DrawElement parDrawing, DrawingType typ)
    {
        timingLine = parTimingLine;
        drawing = parDrawing;
        index = (short)nr;
        positionieren(nr == 0 ? drawing.StartTiming : drawing.GetEffektiveEndZeit());
        transform.Find("EventIconDetails").GetComponent<EventIconDetails>().SetupForDrawing(drawing, nr == 0);
        transform.Find("EventIconDetails").GetComponent<EventIconDetails>().PlaceOptionsAndNavis();
        EventIconSelected(false);
    }

    private void positionieren(float zeit)
    {
        float maxZeit = Singleton<SpielfeldLogik>.Instance.GetMaxZeit();
        float x = Mathf.Lerp(timingLine.TimeButtonStartPos, timingLine.TimeButtonEndPos, maxZeit > 0 ? zeit / maxZeit : 0);
        transform.localPosition = new Vector3(x, 0, -0.1f);
    }

    public OnIceEventType GetOnIceEventType()
    {
        return wegpunkt.SpielerEvent.OnIceEventType;
    }

    //Drehrichtung (links/rechts) des Wegpunkts aendern
    public void SetIcon(OnIceEventType par)
    {
        wegpunkt.SpielerEvent.OnIceEventType = par;
        spielerAnimation.ResetNotationsIcon(wegpunkt.SpielerEvent.IconIndex, par);
    }

    public void EventIconSelected(bool par)
    {
        GetComponent<ColorSetter>().SetUnitySpriteColor(par ? 1 : 3);
        transform.Find("EventIconDetails").gameObject.SetActive(par);
        if (par) //keine Navi-Pfeile ueber das erste und letzte Icon hinaus
            transform.Find("EventIconDetails").GetComponent<EventIconDetails>().ActivateNavis(index == 0, index == timingLine.AnzahlEventIcons() - 1);
    }

    public bool SetSelectedIfReferenzWegpunkt(SpielerWegpunkt par)
    {
        EventIconSelected(par == wegpunkt);
        return par == wegpunkt;
    }

    //Geschwindigkeit (km/h) auf dem Weg vom vorherigen Event bis hier
    public void SpeedIconPosAndTextAktualisieren()
    {
        TextMesh speed = transform.Find("Speed").GetComponent<TextMesh>();
        if (wegpunkt.Index == 0)
        {
            speed.text = "";
            return;
        }
        int vorher = spielerAnimation.GetVorherigenSpielerWegpunktMitEvent(wegpunkt.Index).Index;
        speed.text = Mathf.RoundToInt(spielerAnimation.GetSpeedAufPfadZwischen2Wegpunkten(vorher, wegpunkt.Index)) + " km/h";
    }

    public TimingLine GetTimingLine() { return timingLine; }
    public short GetIndex() { return index; }
}
