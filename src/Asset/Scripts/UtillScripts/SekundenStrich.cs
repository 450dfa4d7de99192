/*
 * Places a seconds tick on the parent TimeLine between TimeButtonStartPos and TimeButtonEndPos, in
 * proportion to Sekunde over SpielfeldLogik's max time; Init must run before any repositioning.
 */
using UnityEngine;

public class SekundenStrich : MonoBehaviour {

    float startPos;
    float endPos;
    SpielfeldLogik spielfeldScript;
    public int Sekunde;

    Vector3 pos = new Vector3(0f, -0.13f, -0.05f);

    public void Init(int parSekunde)
    {
        startPos = transform.parent.GetComponent<TimeLine>().TimeButtonStartPos;
        endPos = transform.parent.GetComponent<TimeLine>().TimeButtonEndPos;
        spielfeldScript = GameObject.Find("Spielfeld").GetComponent<SpielfeldLogik>();

        Sekunde = parSekunde;
        transform.Find("Time").GetComponent<TextMesh>().text = Sekunde.ToString();

        UpdatePositionOnTimingLine();
    }

    public void UpdatePositionOnTimingLine()
    {
        float time;

        // Example: Sekunde 5, max 20, start -2, end 2 gives 0.25 and x = -1. A zero Sekunde or
        // zero max time puts the tick at the start.
        if (Sekunde > 0 && spielfeldScript.GetMaxZeit() > 0)
            time = (float)Sekunde / (float)spielfeldScript.GetMaxZeit();
        else
            time = 0;

        pos.x = startPos + time * (endPos - startPos);
        transform.localPosition = pos;
    }

    public void DisplayEventTime(float par)
    {
        transform.Find("Frame/Time").GetComponent<TextMesh>().text = par.ToString();
    }
}
