/*
 * While switched on, turns this object on its y axis toward the point under the pointer during a
 * drag, seen through the TaktikCam camera, and snaps angles near multiples of 90.
 * transformToRotate gets the angle and this transform gets the angle plus 180. Start must run
 * first to cache the input singleton and camera, and SetOn toggles the effect and colours the Hook
 * child.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

	public Transform transformToRotate;

    /// <summary>
    /// Converts radians to degrees.
    /// </summary>
    const float radGrad = 180/(Mathf.PI);

    bool on;
    InputHandler inputScript;
    Vector3 rotation;
    Camera taktikCam;
    Vector3 mousePoint;

    float gegenKathete, anKathete;
    float alpha;

    void Start()
    {
        inputScript = Singleton<InputHandler>.Instance;
        rotation = transform.localEulerAngles;
        taktikCam = GameObject.Find("Kameras").transform.Find("TaktikCam").GetComponent<Camera>();
    }

    void Update ()
    {
        if(on)
        {
            if(inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG || inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)
            {
                // Only x and z of this world point are compared with this object's position; y is
                // ignored.
                mousePoint = taktikCam.ScreenToWorldPoint(Input.mousePosition);

                //kleinerer z wert
                if(mousePoint.z < transform.position.z)
                {
                    if(mousePoint.x < transform.position.x)
                    {
                        // Each quadrant orders its two legs so the arctangent argument is
                        // positive, giving 0 to 90 degrees on top of a base of 0, 270, 90 or 180.
                        // Example: pointer 3 lower in x and 3 lower in z gives atan(1), so 45.
                        gegenKathete = transform.position.x-mousePoint.x; anKathete = transform.position.z-mousePoint.z;
                        alpha = radGrad * Mathf.Atan(gegenKathete/anKathete);
                        rotation.y = alpha;
                    }
                    else if(mousePoint.x > transform.position.x)
                    {
                        gegenKathete = transform.position.z - mousePoint.z; anKathete = mousePoint.x-transform.position.x;
                        alpha = radGrad * Mathf.Atan(gegenKathete/anKathete);
                        rotation.y = 270 + alpha;
                    }
                    else 
                    {
                        rotation.y = 0;
                    }
                }
                //groesserer z wert
                else if(mousePoint.z > transform.position.z)
                {
                    if(mousePoint.x < transform.position.x)
                    {
                        gegenKathete = mousePoint.z-transform.position.z; anKathete = transform.position.x-mousePoint.x ;
                        alpha = radGrad * Mathf.Atan(gegenKathete/anKathete);
                        rotation.y = 90 + alpha;
                    }
                    else if(mousePoint.x > transform.position.x)
                    {
                        gegenKathete = mousePoint.x-transform.position.x; anKathete = mousePoint.z-transform.position.z;
                        alpha = radGrad * Mathf.Atan(gegenKathete/anKathete);
                        rotation.y = 180 + alpha;
                    }
                    else
                    {
                        rotation.y = 180;
                    }
                }
                //samer z wert
                else if(mousePoint.x > transform.position.x)
                {
                    rotation.y = 270;
                }
                else if(mousePoint.x < transform.position.x)
                {
                    rotation.y = 90;
                }
                else 
                {
                    rotation.y = 180;
                }

                // Angles within 10 degrees of a multiple of 90 snap to it. Example: 275 % 90 = 5,
                // floor gives 270; 175 % 90 = 85, ceil gives 180. The negative-remainder cases
                // cover negative angles, since C# % keeps the dividend's sign.
                if(rotation.y % 90 < 10 && rotation.y % 90 > 0)
                {
                    rotation.y = 90 * Mathf.Floor(rotation.y/90);
                }
                //von 0 auf -5 dann aufrunden fehlerhaft, deshalb -80 und -90, runden auf 0
                else if(rotation.y % 90 < -80 && rotation.y % 90 > -90 )
                {
                    rotation.y = 90 * Mathf.Floor(rotation.y/90);
                }
                
                
                
                else if(rotation.y % 90 > 80 && rotation.y % 90 < 90 )
                {
                    rotation.y = 90 * Mathf.Ceil(rotation.y/90);
                }
                else if(rotation.y % 90 > -10 && rotation.y % 90 < 0)
                {
                    rotation.y = 90 * Mathf.Ceil(rotation.y/90);
                }


                // Every branch above assigns rotation.y afresh, so the added 180 does not
                // accumulate between frames; x and z keep the values read in Start.
                transformToRotate.localEulerAngles = rotation;
                rotation.y += 180;
                transform.localEulerAngles = rotation;
            }
        }
    }

    /// <summary>
    /// The Hook child's colour is set to VERDE when switching on and BLANCO when switching off.
    /// </summary>
    public void SetOn(bool par)
    {
        if(par)
        {
            transform.Find("Hook").GetComponent<ColorSetter>().SetUnitySpriteColor((int)UnitySpriteColor.VERDE);
        }
        else 
        {
            transform.Find("Hook").GetComponent<ColorSetter>().SetUnitySpriteColor((int)UnitySpriteColor.BLANCO);
        }
        on = par;
    }
}
