/*
 * Points the top-down camera at one part of the rink for each CameraSetting. SetView picks a
 * centre x, an orthographic size and a TaktikView, and setzeAusschnitt applies them to the
 * transform and camera. Only then are players and drawing handles told which way up to face, since
 * that call reads the view just stored.
 */
using UnityEngine;

//Die Kamera von oben auf das Eis: jede Ansicht (CameraSetting) zeigt einen Ausschnitt des Feldes,
//quer (LEFT, Angriff links/rechts) oder hochkant (UP, das Feld um 90 Grad gedreht)
public class TaktikKamera : Singleton<TaktikKamera>
{
    private TaktikView view = TaktikView.LEFT;

    public void SetView(CameraSetting par)
    {
        switch (par)
        {
            case CameraSetting.HALF_ICE_DEF: setzeAusschnitt(-15f, 16f, TaktikView.UP); break;
            case CameraSetting.HALF_ICE_OFF: setzeAusschnitt(15f, 16f, TaktikView.UP); break;
            case CameraSetting.PERIOD_DEF: setzeAusschnitt(-20f, 16f, TaktikView.LEFT); break;
            case CameraSetting.PERIOD_NEUT: setzeAusschnitt(0f, 11f, TaktikView.UP); break;
            case CameraSetting.PERIOD_OFF: setzeAusschnitt(20f, 16f, TaktikView.LEFT); break;
            default: setzeAusschnitt(0f, 16f, TaktikView.LEFT); break;
        }
        Singleton<SpielfeldLogik>.Instance.SetzeAlleSpielerOrientierungenNachOben(view == TaktikView.LEFT);
        Singleton<SpielfeldLogik>.Instance.SetzeAlleDrawingHandlesNachOben(view == TaktikView.LEFT);
    }

    private void setzeAusschnitt(float mitteX, float groesse, TaktikView parView)
    {
        view = parView;
        transform.position = new Vector3(mitteX, 50f, 0f);
        // LEFT looks straight down with yaw 0; UP adds a yaw of 270 degrees, turning the picture a
        // quarter turn.
        transform.eulerAngles = new Vector3(90f, view == TaktikView.LEFT ? 0f : 270f, 0f);
        GetComponent<Camera>().orthographicSize = groesse;
    }

    public TaktikView GetView()
    {
        return view;
    }

    public void SetOn(bool par)
    {
        GetComponent<Camera>().enabled = par;
    }
}
