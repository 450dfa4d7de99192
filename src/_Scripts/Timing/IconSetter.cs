/*
 * Each setter changes one feature of the icon directly on this object's SpriteRenderer or on its
 * child StockIcon or Nummer; none of them keeps state, so they can be called in any order.
 */
using UnityEngine;

//Das kleine Spieler-Icon (Vorschau auf der Zeitleiste): Position, Stockseite, Blockfarbe und Nummer
public class IconSetter : MonoBehaviour
{
    public Sprite PosOff, PosDef, PosGoa;

    public void SetSpielerPosition(SpielerPosition par)
    {
        // Any position other than defence or goalkeeper falls back to PosOff.
        GetComponent<SpriteRenderer>().sprite = par == SpielerPosition.VERTEIDIGUNG ? PosDef : par == SpielerPosition.TORHUETER ? PosGoa : PosOff;
    }

    public void SetIstRechtshaendler(bool par)
    {
        transform.Find("StockIcon").localEulerAngles = new Vector3(0, 0, par ? 180f : 0f);
    }

    public void SetBlockFarbe(Color par)
    {
        GetComponent<SpriteRenderer>().color = par;
    }

    public void SetNummer(string par)
    {
        transform.Find("Nummer").GetComponent<TextMesh>().text = par;
    }
}
