/*
 * Resets the video objects GUI to its defaults on switch-on; switching off changes nothing.
 */
using UnityEngine;

public class VideoObjectsLogic : Singleton<VideoObjectsLogic>
{
    void Update()
    {

    }

    public void SetOn(bool par)
    {
        if (par)
        {
            Singleton<VideoObjectsGUI>.Instance.InitGUIToDefault();
        }
        
    }
}
