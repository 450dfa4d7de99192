using UnityEngine;

/// <summary>
/// Casts rays from a named camera through the current mouse position and keeps the last stored hit
/// for the getters below.
/// </summary>
public class ScreenTouchObjectHit
{
    Ray ray;
    RaycastHit hitObj;
    Camera cam;

    public ScreenTouchObjectHit(string camName)
    {
        // Looks only among the children of the Kameras object. A missing camera is only logged and
        // cam stays null, so the ray methods depend on it being found.
        Transform cameraObj = GameObject.Find("Kameras").transform.Find(camName);
        if (cameraObj != null)
        {
            cam = cameraObj.GetComponent<Camera>();
        }
        else
        {
            Debug.LogError("Cannot find camera: " + camName);
        }
    }

    /// <summary>
    /// Checks if the beam hit the ice and nothing untagged.
    /// </summary>
    /// <returns><c>true</c>, if the beam hit only the ice, <c>false</c> otherwise.</returns>
    public bool CheckIfRayHitIce()
    {
        // While the touch receiver is active, the ray methods return false or a zero vector
        // without casting. CheckIfRayHitsThis is the exception.
        if (Singleton<GUI_TouchSender>.Instance.IsTouchReceiverActive() == false)
        {
            bool foundIce = false;
            bool foundSomethingElse = false;
            ray = cam.ScreenPointToRay(Input.mousePosition);
            // Every hit within 100 units counts, not just the nearest, and ice must be among them.
            foreach (RaycastHit hit in Physics.RaycastAll(ray, 100.0f))
            {
                if (hit.transform.tag == "Eis") foundIce = true;
                if (hit.transform.tag == "") foundSomethingElse = true;

            }
            if (foundIce == true && foundSomethingElse == false) return true;
        }
        return false;
    }

    /// <summary>
    /// Checks if beam hit a moveable hockey Object.
    /// </summary>
    /// <returns><c>true</c>, if the beam hit hockey object, <c>false</c> otherwise.</returns>
    public bool CheckIfRayHitAHockeyObject()
    {
        if (Singleton<GUI_TouchSender>.Instance.IsTouchReceiverActive() == false)
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            // RaycastAll returns hits in no guaranteed order, so the stored hit is the first match
            // in array order, not necessarily the nearest. hitObj is left unchanged when nothing
            // matches.
            foreach (RaycastHit hit in Physics.RaycastAll(ray, 100.0f))
            {
                if (hit.transform.tag == "Spieler") { hitObj = hit; return true; }
                if (hit.transform.tag == "Puck") { hitObj = hit; return true; }
                if (hit.transform.tag == "Cone") { hitObj = hit; return true; }
                if (hit.transform.tag == "Tor") { hitObj = hit; return true; }
                if (hit.transform.tag == "TorTiny") { hitObj = hit; return true; }
                if (hit.transform.tag == "Stick") { hitObj = hit; return true; }
                if (hit.transform.tag == "RinkDiv") { hitObj = hit; return true; }
                if (hit.transform.tag == "Tire") { hitObj = hit; return true; }
                if (hit.transform.tag == "TireCart") { hitObj = hit; return true; }
                if (hit.transform.tag == "DrawLine") { hitObj = hit; return true; }
                if (hit.transform.tag == "Square") { hitObj = hit; return true; }
                if (hit.transform.tag == "Circle") { hitObj = hit; return true; }
                if (hit.transform.tag == "DrawText") { hitObj = hit; return true; }
                if (hit.transform.tag == "FreeForm") { hitObj = hit; return true; }
            }

        }
        return false;
    }

    /// <summary>
    /// Gets the position where the beam hit the ice.
    /// </summary>
    /// <returns>The icehit position.</returns>
    public Vector3 GetIcehHitPos()
    {
        if (Singleton<GUI_TouchSender>.Instance.IsTouchReceiverActive() == false)
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            foreach (RaycastHit hit in Physics.RaycastAll(ray, 100.0f))
            {
                // Matches by name, not by tag as CheckIfRayHitIce does.
                if (hit.transform.name == "Eis")
                {
                    return hit.point;
                }
            }
        }
        // A miss returns (0,0,0), which cannot be told apart from a hit at the origin.
        return new Vector3();

    }


    /// <summary>
    /// Checks if beam hit someting.
    /// </summary>
    /// <returns><c>true</c>, if the beam hit something, <c>false</c> otherwise.</returns>
    public bool CheckIfRayHitSomething()
    {
        if (Singleton<GUI_TouchSender>.Instance.IsTouchReceiverActive() == false)
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            // Uses 1000 units and only the nearest collider, unlike the 100-unit RaycastAll
            // methods.
            if (Physics.Raycast(ray, out hitObj, 1000f))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Determines whether the casted beam hits this specified object.
    /// </summary>
    /// <returns><c>true</c> if the beam hits this transform; otherwise, <c>false</c>.</returns>
    /// <param name="hitThis">Hit this.</param>
    public bool CheckIfRayHitsThis(Transform hitThis)
    {
        // Does not check the touch receiver. Only the nearest hit is compared, so the object
        // counts as missed when anything lies in front of it.
        ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hitObj, 1000f))
        {
            if (hitObj.transform == hitThis)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Gets the position from last beam
    /// </summary>
    /// <returns>The position this beam hit</returns>
    public Vector3 GetHitPos()
    {
        // Reads the hit stored by an earlier check, so one of the check methods has to run first.
        return hitObj.point;
    }

    /// <summary>
    /// Gets the transform from last beam
    /// </summary>
    /// <returns>The transform this beam hit</returns>
    public Transform GetHitTransform()
    {
        return hitObj.transform;
    }

    /// <summary>
    /// Gets the RaycastHit from last beam
    /// </summary>
    /// <returns>The RaycastHit this beam hit</returns>
    public RaycastHit GetRayHit()
    {
        return hitObj;
    }

    /// <summary>
    /// Gets the camera which is used as beam-start
    /// </summary>
    /// <returns>The camera</returns>
    public Camera GetCam()
    {
        return cam;
    }

}
