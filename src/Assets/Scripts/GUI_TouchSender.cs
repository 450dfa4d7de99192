using UnityEngine;

//Sitzt auf der GUI-Kamera: meldet, ob der Zeiger gerade auf einem GUI-Element liegt,
//damit Klicks dort nicht zusaetzlich auf das Eis wirken; eine Zeitleiste und ihr Knopf zur Zeitkontrolle lesen den Strahl selbst (TimeLine, TimingCheckLogic)
public class GUI_TouchSender : Singleton<GUI_TouchSender>
{
    public bool IsTouchReceiverActive()
    {
        Camera guiCam = GetComponent<Camera>();
        RaycastHit hit;
        return guiCam.enabled && Physics.Raycast(guiCam.ScreenPointToRay(Input.mousePosition), out hit, 1000f) && hit.transform.GetComponent<TimeLine>() == null && hit.transform.GetComponent<TimingCheckLogic>() == null;
    }
}
