using UnityEngine;

//Sitzt auf "Container/Blick" eines Spielers: wohin der Spieler schaut (y-Rotation). Ohne Ziel schaut er
//in Koerperrichtung; im Ablauf dreht sich der Blick gedaempft, sonst sofort
public class BlickVerhalten : MonoBehaviour
{
    private const float daempfung = 5f;
    private bool hatZiel;
    private float ziel;
    private bool playDamping, listenToTouch;
    private float blickVersatz;
    private Transform body;

    private void Awake()
    {
        body = transform.parent.Find("Body");
    }

    private void LateUpdate()
    {
        if (listenToTouch && Singleton<InputHandler>.Instance.GetCurrentTouchEvent() == TouchEvent.DRAG)
            blickVersatz += Singleton<InputHandler>.Instance.GetDragDistance().x * 0.2f;
        float soll = (hatZiel ? ziel : body.localEulerAngles.y) + blickVersatz;
        float ist = transform.localEulerAngles.y;
        float neu = playDamping ? ist + CalculationHelper.GetShortestRotationDistanceBetween(ist, soll) * Mathf.Clamp01(daempfung * Time.deltaTime) : soll;
        transform.localEulerAngles = new Vector3(0, neu, 0);
    }

    public void SetZiel(float par)
    {
        hatZiel = true;
        ziel = par;
    }

    public void SetKeinZiel()
    {
        hatZiel = false;
    }

    public void SetAufBodyRotation()
    {
        hatZiel = false;
        blickVersatz = 0;
        transform.localEulerAngles = new Vector3(0, body.localEulerAngles.y, 0);
    }

    public void SetPlayDampingOn(bool par) { playDamping = par; }

    public void SetListenToTouch(bool par)
    {
        listenToTouch = par;
        if (!par)
            blickVersatz = 0;
    }

    //Aussenkamera: der Blick bleibt beim Koerper, damit die Kamera hinter dem Spieler bleibt
    public void SetThirdPersonCamOn(bool par)
    {
        if (par)
            SetKeinZiel();
    }
}
