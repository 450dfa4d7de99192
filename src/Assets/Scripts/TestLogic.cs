/*
 * Switches the view between four assigned cameras so that at most one of them is enabled at a
 * time.
 */
using UnityEngine;

public class TestLogic : MonoBehaviour 
{
    public Transform cam1;
    public Transform cam2;
    public Transform cam3;
    public Transform cam4;

    /// <summary>
    /// Disables all four cameras first, then enables the one numbered 1 to 4 by parCam; any other
    /// value prints a warning and leaves no camera enabled.
    /// </summary>
    public void SwitchCam(int parCam)
    {
        this.cam1.GetComponent<Camera>().enabled = false;
        this.cam2.GetComponent<Camera>().enabled = false;
        this.cam3.GetComponent<Camera>().enabled = false;
        this.cam4.GetComponent<Camera>().enabled = false;

        switch (parCam)
        {
            case 1:
                this.cam1.GetComponent<Camera>().enabled = true;
                break;

            case 2:
                this.cam2.GetComponent<Camera>().enabled = true;
                break;

            case 3:
                this.cam3.GetComponent<Camera>().enabled = true;
                break;

            case 4:
                this.cam4.GetComponent<Camera>().enabled = true;
                break;

            default:
                print("Achtung falscher parameter");
                break;
        }
    }
}
