/*
 * Drives a stadium camera as a singleton that other scripts switch on and off. Input moves target
 * values (newPos, newRot, newZoom), and Update eases the actual transform and field of view toward
 * them each frame. In gesture mode a drag slides the camera along the clamped back edge and turns
 * it at either corner, pinch or wheel changes the field of view, and six corner nets are hidden or
 * shown by x position. In free-fly mode, keyboard moves the target in all three axes and mouse
 * movement turns it. Start caches the nets and settings, records the start pose, then switches
 * off.
 */
using UnityEngine;

public class TribuneKamera : Singleton<TribuneKamera>
{
	/// <summary>
	/// Cached visibility of each net; activateOrInactivateTrans only touches a renderer when its
	/// flag differs from the request.
	/// </summary>
	bool leftUpActive = true,leftMiddleActive = true,leftDownActive = true;
	bool rightUpActive = true,rightMiddleActive = true,rightDownActive = true;


	void Start ()
	{
		// Paths are relative to the grandparent; Transform.Find returns null when a path is
		// absent.
		netLeftUp = transform.parent.parent.Find("StadionAlles/Konstruktion/NetzKonstruktionen/Netz_LeftUp");
		netLeftDown = transform.parent.parent.Find("StadionAlles/Konstruktion/NetzKonstruktionen/Netz_LeftDown");
		netLeftMiddle = transform.parent.parent.Find("StadionAlles/Konstruktion/NetzKonstruktionen/Netz_LeftMiddle");
		netRightUp = transform.parent.parent.Find("StadionAlles/Konstruktion/NetzKonstruktionen/Netz_RightUp");
		netRightDown = transform.parent.parent.Find("StadionAlles/Konstruktion/NetzKonstruktionen/Netz_RightDown");
		netRightMiddle = transform.parent.parent.Find("StadionAlles/Konstruktion/NetzKonstruktionen/Netz_RightMiddle");

		inputScript = Singleton<InputHandler>.Instance;
		// Tablet or phone builds get faster zoom and drag and stronger damping.
		iosBuild = Singleton<AppLogic>.Instance.GetTabletOrPhoneBuild();

		if(iosBuild) 
		{
			zoomSpeed = 0.08f;
			dragSpeed = 0.05f;
			damping = 9f;
		}
		else 
		{
			zoomSpeed = 0.03f;
			dragSpeed = 0.04f;
			damping = 5f;
		}

		flySpeed = 0.1f;


		// The start position is clamped before being recorded, so a reset never lands outside the
		// bounds.
		newPos = transform.position;
		keepCameraNewPosInBounds();
		startPos = newPos;
		startRot =  transform.localEulerAngles;
		startZoom = GetComponent<Camera>().fieldOfView;

		// SetOn(false) calls SetToStartPos, which is what first fills the target and smoothed
		// fields that Update reads.
		SetOn (false);
	}


	void Update ()
	{
		if(on)
		{
			if(freeFlyMode)
			{
				checkFreeFlyInputs();
	
				// The Lerp factor is deltaTime times damping. At 60 fps with damping 5 it is about
				// 0.083, covering roughly 8% of the remaining gap per frame; a factor above 1 is
				// clamped, so the camera snaps.
				tempPosition.x = Mathf.Lerp(tempPosition.x,newPos.x,Time.deltaTime * damping);
				tempPosition.z = Mathf.Lerp(tempPosition.z,newPos.z,Time.deltaTime * damping);
				tempPosition.y = Mathf.Lerp(tempPosition.y,newPos.y,Time.deltaTime * damping);
				transform.position = tempPosition;

				tempRotation.x = Mathf.Lerp(tempRotation.x,newRot.x,Time.deltaTime * damping);
				tempRotation.y = Mathf.Lerp(tempRotation.y,newRot.y,Time.deltaTime * damping);
				transform.localEulerAngles = tempRotation;
			}
			else
			{
				// In gesture mode y position and x rotation are never eased, so height and pitch
				// stay at their reset values.
				checkGestures();

				tempPosition.x = Mathf.Lerp(tempPosition.x,newPos.x,Time.deltaTime * damping);
				tempPosition.z = Mathf.Lerp(tempPosition.z,newPos.z,Time.deltaTime * damping);
				transform.position = tempPosition;

				tempRotation.y = Mathf.Lerp(tempRotation.y,newRot.y,Time.deltaTime * damping);
				transform.localEulerAngles = tempRotation;


				tempZoom = Mathf.Lerp(tempZoom,newZoom,Time.deltaTime * damping);
				GetComponent<Camera>().fieldOfView = tempZoom;
			}
		}
	}

	/// <summary>
	/// Each matching key moves the target by flySpeed per frame, not scaled by frame time, and
	/// free-fly targets are not clamped to the bounds.
	/// </summary>
	void checkFreeFlyInputs()
	{
		//bewegung
		if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.LEFT)
		{
			newPos.x -= flySpeed;
		}
		if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.RIGHT)
		{
			newPos.x += flySpeed;
		}
		if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.FORWARD)
		{
			newPos.z += flySpeed;
		}
		if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.BACKWARDS)
		{
			newPos.z -= flySpeed;
		}
		if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.UP)
		{
			newPos.y += flySpeed;
		}
		if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.DOWN)
		{
			newPos.y -= flySpeed;
		}

		newRot.x -= inputScript.GetMouseMoveDistance().y;
		newRot.y -= inputScript.GetMouseMoveDistance().x;
	}

	void checkGestures()
	{
		// Zoom wins over drag when both are reported in the same frame.
		if(Singleton<PlayAnimationLogic>.Instance.GetGesturesAllowed())
		{
			if(inputScript.GetCurrentTouchEvent() == TouchEvent.ZOOM || inputScript.GetCurrentMouseEvent() == MouseEvent.ZOOM || inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.ZOOM)
			{
				getCameras_NewZoom();
			}
			else if(inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG || inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG || inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.DRAG)
			{
				// Order matters: position moves first using the current rotation, rotation only
				// changes when the clamped position sits exactly on a corner, and the nets follow
				// the smoothed position.
				getCameras_NewPosition();
				getCameras_NewRotation();
				setCornerNets();                  
			}
		}
	}

	//NetzLösung
	void setCornerNets()
	{
		// Bands of smoothed x decide which nets show. Example: x = -35 with z = 0 hides all three
		// negative-x nets; x = -35 with z = -20 keeps LeftUp. x exactly at 18, 30 or 40, or beyond
		// 40 in magnitude, matches no band and leaves the nets as they were.
		if(Singleton<PlayAnimationGUI>.Instance.GetStadiumOn())
		{
			//LeftUp kurz vorm aufhören sichtbar sein
			if(tempPosition.x < -30 && tempPosition.x > -40 && tempPosition.z > -15)
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,false);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,false);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,false);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,true);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,true);
			}
			//LeftMiddle und LeftDown unsichtbar sein
			else if(tempPosition.x < -30 && tempPosition.x > -40)
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,false);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,false);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,true);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,true);
			}
			//LeftMiddle kurz vorm aufhören sichtbar sein
			else if(tempPosition.x < -18 && tempPosition.x > -30)
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,true);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,false);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,true);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,true);
			}
			//alle sichtbar seind
			else if(tempPosition.x > -18 && tempPosition.x < 18 )
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,true);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,true);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,true);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,true);
			}
			//RightMiddle kurz vorm aufhören sichtbar sein
			else if(tempPosition.x > 18 && tempPosition.x < 30)
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,true);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,true);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,true);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,false);
			}
			//RightUp kurz vorm aufhörenm. RightMiddle ignorieren
			else if(tempPosition.x > 30 && tempPosition.x < 40 && tempPosition.z > -15)
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,true);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,true);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,false);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,false);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,false);
			}
			//RightMiddle und RightDown unsichtbar sein
			else if(tempPosition.x > 30 && tempPosition.x < 40)
			{
				leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
				leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,true);
				leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,true);

				rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
				rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,false);
				rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,false);
			}
		}
	}

    /// <summary>
    /// Returns the requested state for the caller to store as the new flag. Example: flag true,
    /// request false disables the renderer and returns false. If the flag already equals the
    /// request, the renderer is left as it is even if it was changed elsewhere.
    /// </summary>
    bool activateOrInactivateTrans(Transform par,bool isActive,bool activateIt)
    {
        if(isActive != activateIt)
        {
            if(activateIt)
            {
                if(par.GetComponent<MeshRenderer>().enabled != true)
                {
                    par.GetComponent<MeshRenderer>().enabled = true;
                }
            }
            else
            {
                if(par.GetComponent<MeshRenderer>().enabled == true)
                {
                    par.GetComponent<MeshRenderer>().enabled = false;
                }
            }
        }

        return activateIt;
    }


    /// <summary>
    /// true shows every net and then reapplies the position bands; false hides all six.
    /// </summary>
    public void ResetCornerNets(bool par)
    {
        if(par)
        {
            leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,true);
            leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,true);
            leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,true);

            rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,true);
            rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,true);
            rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,true);

            setCornerNets();
        }   
        else
        {
            leftUpActive = activateOrInactivateTrans(netLeftUp,leftUpActive,false);
            leftMiddleActive = activateOrInactivateTrans(netLeftMiddle,leftMiddleActive,false);
            leftDownActive = activateOrInactivateTrans(netLeftDown,leftDownActive,false);

            rightUpActive = activateOrInactivateTrans(netRightUp,rightUpActive,false);
            rightMiddleActive = activateOrInactivateTrans(netRightMiddle,rightMiddleActive,false);
            rightDownActive = activateOrInactivateTrans(netRightDown,rightDownActive,false);
        }
    }

	//Position in clamping-Abhängigkeit der Rotation verschieben
	void getCameras_NewPosition()
	{
		// Position moves only while rotation sits exactly on its clamp value: along z at 90 or -90
		// behind a goal, along x at 0. The exact float comparisons hold because
		// getCameras_NewRotation writes those literal values. Non-mobile builds use drag y, mobile
		// builds negated drag x. Example: rotation 0, drag y 10, dragSpeed 0.04 moves x by 0.4.
		if(hinterTor)
		{
			if(links)
			{
				if(newRot.y == 90)
				{
					if(!iosBuild)
					{
						newPos.z -= inputScript.GetDragDistance().y * dragSpeed;
					}
					else
					{
						newPos.z -= - inputScript.GetDragDistance().x * dragSpeed;
					}
				}
			}
			else if(newRot.y == -90)
			{
				if(!iosBuild)
				{
					newPos.z += inputScript.GetDragDistance().y * dragSpeed;
				}
				else 
				{
					newPos.z += - inputScript.GetDragDistance().x * dragSpeed;
				}
			}
		}
		else
		{
			if(newRot.y == 0)
			{
				if(!iosBuild)
				{
					newPos.x += inputScript.GetDragDistance().y * dragSpeed;
				}
				else 
				{
					newPos.x += - inputScript.GetDragDistance().x * dragSpeed;
				}
			}
		}
		keepCameraNewPosInBounds();
	}

	//Rotation abhängig von der Position ändern
	void getCameras_NewRotation()
	{
		// Turning happens only at a corner, which the bounds clamp hits exactly. Example:
		// negative-x corner at 85 degrees, drag y -100 on a non-mobile build adds 8, giving 93,
		// clamped to 90 with hinterTor set; later drags then move z off the corner, so rotation
		// stops changing.
		if(newPos.x == -37.5f && newPos.z == -22.5f)
		{
			links = true;

			if(!iosBuild)
			{
				newRot.y -= inputScript.GetDragDistance().y * dragSpeed * 2 ;
			}
			else
			{
				newRot.y -= - inputScript.GetDragDistance().x * dragSpeed * 8 ;
			}

			if(newRot.y > 90)
			{
				newRot.y = 90;
				hinterTor = true;
			}
			else if(newRot.y < 0)
			{
				newRot.y = 0;
				hinterTor = false;
			}
		}
		else if(newPos.x == 37.5f && newPos.z == -22.5f)
		{
			links = false;

			if(!iosBuild)
			{
				newRot.y -= inputScript.GetDragDistance().y * dragSpeed * 2;
			}
			else 
			{
				newRot.y -= - inputScript.GetDragDistance().x * dragSpeed * 8;
			}

			if(newRot.y < -90)
			{
				newRot.y = -90;
				hinterTor = true;
			}
			else if(newRot.y > 0)
			{
				newRot.y = 0;
				hinterTor = false;
			}

		}
	}

	void getCameras_NewZoom()
	{
		// Positive zoom input lowers the field of view. Example: input 100 at speed 0.03 subtracts
		// 3; the result stays within 52.5 to 100.
		newZoom -= inputScript.GetZoomValue()*zoomSpeed;
		if(newZoom < 52.5f)
		{
			newZoom = 52.5f;
		}
		else if(newZoom > 100)
		{
			newZoom = 100f;
		}
	}

	void keepCameraNewPosInBounds()
	{

		// Bounds are x from -37.5 to 37.5 and z from -22.5 to 15; landing exactly on these values
		// is what the corner equality checks depend on.
		if(newPos.x > 37.5f)
		{
			newPos.x = 37.5f;
		}
		else if(newPos.x < -37.5f)
		{
			newPos.x = -37.5f;
		}

		if(newPos.z > 15f)
		{
			newPos.z = 15f;
		}
		else if(newPos.z < -22.5f)
		{
			newPos.z = -22.5f;
		}
	}

	public void SetToStartPos()
	{
		// Targets, smoothed values and the live camera are all set together, so no easing runs
		// from the previous pose.
		newPos = startPos; tempPosition = startPos; transform.position = startPos;
		newRot = startRot; tempRotation = startRot; transform.localEulerAngles = startRot;
		tempZoom = startZoom; GetComponent<Camera>().fieldOfView = startZoom; newZoom = startZoom;
	}

	public void ActivateFreeFlyMode()
	{

		// Ignored while the camera is off; turning free-fly off returns to the start pose.
		if(on)
		{
			if(!freeFlyMode)
			{
				freeFlyMode = true;
				print ("freeFlyOn");
			}
			else
			{
				freeFlyMode = false;
				print ("freeFlyOff");
				SetToStartPos();
			}
		}
	}

	public void SetOn(bool par)
	{
		// Switching on keeps the current pose. Switching off resets the pose, clears hinterTor and
		// free-fly, disables the Camera and, if the stadium is shown, restores the nets using the
		// start position.
		if(par) 
		{
			on = true;
			GetComponent<Camera>().enabled = true;
		}
		else 
		{
			SetToStartPos();
			hinterTor = false;
			on = false;
			freeFlyMode = false;
		

			GetComponent<Camera>().enabled = false;

			if(Singleton<PlayAnimationGUI>.Instance.GetStadiumOn())
			{
				ResetCornerNets(true);
			}
		}
	}

	/// <summary>
	/// newPos, newRot and newZoom are targets written by input handlers; Update eases toward them.
	/// </summary>
	float zoomSpeed;
	float newZoom;
	float dragSpeed;
	float flySpeed;
	Vector3 newPos;
	Vector3 newRot;

	bool on;
	bool freeFlyMode;

	float startZoom;
	Vector3 startPos;
	Vector3 startRot;

	/// <summary>
	/// hinterTor becomes true when a corner turn reaches 90 or -90 and false when it returns to 0;
	/// links is true at the negative-x corner.
	/// </summary>
	bool hinterTor;
	bool links;

	bool iosBuild;

	float damping;
	/// <summary>
	/// Smoothed values actually applied to the transform and field of view each frame.
	/// </summary>
	Vector3 tempPosition;
	Vector3 tempRotation;
	float tempZoom;

	InputHandler inputScript;

	Transform netLeftUp,netLeftMiddle,netLeftDown;
	Transform netRightUp,netRightMiddle,netRightDown;
}
