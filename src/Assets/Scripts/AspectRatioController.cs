/*
 * While switched on, keeps the tactics camera and the creator GUI camera at 16:9. It recomputes
 * both viewport rects on every switch and whenever Update sees a change in screen size. After each
 * change it re-measures the active time lines and the preview icons against the new rect.
 */
using UnityEngine;

//Haelt Taktik- und GUI-Kamera im Seitenverhaeltnis der Creator-Oberflaeche (16:9);
//der Rest des Bildschirms bleibt schwarz (BlackBG)
public class AspectRatioController : Singleton<AspectRatioController>
{
    private const float zielVerhaeltnis = 16f / 9f;
    private bool on;
    private int breite, hoehe;

    public void SetOn(bool par)
    {
        on = par;
        InitGUIsizeAndTaktikCamToScreenRatio();
    }

    private void Update()
    {
        if (on && (Screen.width != breite || Screen.height != hoehe))
            InitGUIsizeAndTaktikCamToScreenRatio();
    }

    public void InitGUIsizeAndTaktikCamToScreenRatio()
    {
        breite = Screen.width;
        hoehe = Screen.height;
        // When switched off, both cameras get the full screen.
        Rect rect = new Rect(0, 0, 1, 1);
        float verhaeltnis = (float)breite / hoehe;
        // For example, 1600x1200 gives 1.333, which is below 1.778, so the rect is 0.75 high and
        // starts at y 0.125, leaving bars above and below. Wider screens get bars at the sides
        // instead.
        if (on && verhaeltnis < zielVerhaeltnis)
            rect = new Rect(0, (1 - verhaeltnis / zielVerhaeltnis) / 2, 1, verhaeltnis / zielVerhaeltnis);
        else if (on)
            rect = new Rect((1 - zielVerhaeltnis / verhaeltnis) / 2, 0, zielVerhaeltnis / verhaeltnis, 1);
        transform.Find("TaktikCam").GetComponent<Camera>().rect = rect;
        transform.Find("CreatorGUICamCustom").GetComponent<Camera>().rect = rect;
        //die Zeitleisten der GUI (und das Vorschau-Icon darauf) neu vermessen
        foreach (TimeLine leiste in Singleton<CreatorGUI>.Instance.GetComponentsInChildren<TimeLine>(true))
            if (leiste.activeSlider && leiste.transform.parent.parent.parent.gameObject.activeInHierarchy)
                leiste.InitializeTimeLineBounds();
        foreach (VorschauIcon icon in Singleton<CreatorGUI>.Instance.GetComponentsInChildren<VorschauIcon>(true))
            icon.Init();
    }
}
