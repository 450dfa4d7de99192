using UnityEngine;

public class VideoTimingsLogic : Singleton<VideoTimingsLogic>
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Does nothing for either value of par.
    /// </summary>
    public void SetOn(bool par)
    {
        
    }

}
