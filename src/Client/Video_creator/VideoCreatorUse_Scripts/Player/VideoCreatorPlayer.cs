/*
 * Keeps a Unity VideoPlayer in step with an outside time value and controls the camera, audio mute
 * and render texture used to show it. Start finds the player and camera, LoadVideo sets the URL
 * and prepares it, and once IsVideoReady is true VideoInit reads the frame count and pauses. After
 * that, UpdateVideoFrameTo seeks using maxFrames and currentFrame.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoCreatorPlayer : Singleton<VideoCreatorPlayer>
{
    private VideoPlayer vp;
    private ulong maxFrames;
    private long currentFrame;
    private long calculatedFrame;

    private Camera videoCam;

    // Start is called before the first frame update
    void Start()
    {
        vp = GetComponent<VideoPlayer>();
        videoCam = GameObject.Find("Kameras/TaktikCam").GetComponent<Camera>();
    }



    public void UpdateVideoFrameTo(float time, float maxTime)
    {
        //zielframe = max frames / max zeit * ziel Zeit
        calculatedFrame = (long)((float)maxFrames / maxTime * time);

        // VideoInit resets currentFrame to 0, so a computed 0 becomes 1. That keeps it different
        // and still makes a seek at time 0.
        if (calculatedFrame == 0)
        {
            calculatedFrame = 1;
        }

        // Seeks only when the frame changes, so repeated calls within one frame leave vp.time
        // alone.
        if (calculatedFrame != currentFrame)
        {
            currentFrame = calculatedFrame;
            vp.time = time;
        }

        return;
    }

    public void LoadVideo(string URL)
    {
        vp.url = URL;
        vp.Prepare();
    }

    public void LoadVideoForTesting()
    {
        vp.Prepare();
    }

    
    public void VideoInit()
    {
        currentFrame = 0;
        // Until this runs maxFrames is 0, and every update then computes frame 1.
        maxFrames = vp.frameCount;
        vp.Pause();
    }


    public bool IsVideoReady()
    {
        return vp.isPrepared;
    }

    public void PauseVideoIfNotPaused()
    {
        if (vp.isPlaying)
            vp.Pause();
    }

    public void PlayVideo()
    {
        vp.Play();
    }

    public float GetMaxTime()
    {
        return (float)vp.length;
    }

    public void ActivateCam(bool par)
    {
        if (par != videoCam.enabled )
        {
            videoCam.enabled = par;
        }  
    }

    /// <summary>
    /// disables or enables video audio volume
    /// </summary>
    /// <param name="par">False unmutes, true mutes volume</param>
    public void MuteVideo(bool par)
    {
        vp.SetDirectAudioMute(0, par);
    }

    public bool GetHasAudio()
    {
        if (vp.audioTrackCount > 0)
        {
            return true;
        }

        return false;
    }

    public Vector2 GetLoadedVideoResolution()
    {
        if (vp.url != "")
        {
            return new Vector2(vp.width, vp.height);
        }

        return new Vector2(0, 0);
    }

    public void SetNewTargetTextureFromVP()
    {
        print(vp.width + " and " + vp.height);

        vp.targetTexture.Release();

        // The new texture matches the loaded video's size. It becomes both the player's target and
        // the Leinwand mesh's main texture, so frames show on that mesh.
        RenderTexture renderTexture = new RenderTexture((int)vp.width, (int)vp.height, 24);

        GameObject Leinwand = Singleton<SpielfeldLogik>.Instance.transform.Find("Leinwand").gameObject;
        Leinwand.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", renderTexture);

        vp.targetTexture = renderTexture;
    }
}
