/*
 * Gives callers one handle on whichever Zeichnung sits on the same GameObject, for showing the
 * CenterHandle, selecting, and dragging the whole drawing. A drag calls StartResettingPosition
 * once and then UpdateResettingPositionTo for each move. letzteMitte carries the last applied
 * centre between those calls.
 */
using UnityEngine;

//Sitzt auf jeder Zeichnung: der Mittelgriff (CenterHandle) zum Verschieben der ganzen Zeichnung
public class DrawObjectBehaviour : MonoBehaviour
{
    private Vector3 letzteMitte;

    public void CenterHandleActivate(bool par)
    {
        Transform griff = transform.Find("CenterHandle");
        griff.GetComponent<Renderer>().enabled = par;
        griff.GetComponent<Collider>().enabled = par;
    }

    public void SetSelected(bool par, bool ocMode)
    {
        GetComponent<Zeichnung>().Auswaehlen(par, ocMode);
    }

    public DrawingType GetDrawingType()
    {
        return GetComponent<Zeichnung>().Typ;
    }

    public void SetOrientierungNachOben(bool par)
    {
        transform.Find("CenterHandle").localEulerAngles = new Vector3(90, par ? 0 : 270, 0);
    }

    //Beginn des Verschiebens: gibt die alte Mitte zurueck (fuer Abbruch)
    public Vector3 StartResettingPosition()
    {
        letzteMitte = GetComponent<Zeichnung>().GetMitte();
        return letzteMitte;
    }

    public void UpdateResettingPositionTo(Vector3 pos)
    {
        // The position is flattened to the ice plane, so height never enters the shift.
        pos.y = 0;
        // Only the difference since the previous call is applied: going from centre (1,0,1) to pos
        // (3,0,1) moves the drawing by (2,0,0).
        GetComponent<Zeichnung>().Verschieben(pos - letzteMitte);
        letzteMitte = pos;
    }

    public void EndResettingPosition(Vector3 pos)
    {
        UpdateResettingPositionTo(pos);
    }
}
