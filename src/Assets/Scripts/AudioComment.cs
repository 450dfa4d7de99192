using UnityEngine;

//Sitzt auf CREATOR neben der AudioSource: der gesprochene Kommentar zu einem Drill.
//Er wird ueber das Mikrofon zur Ablaufzeit aufgenommen und synchron zum Ablauf abgespielt.
public class AudioComment : Singleton<AudioComment>
{
    /// <summary>
    /// Sample rate requested from the microphone.
    /// </summary>
    private const int frequenz = 44100;
    private AudioSource quelle;
    private AudioClip kommentar;
    private AudioClip aufnahme;

    /// <summary>
    /// Must run before any other method, because quelle stays null until then.
    /// </summary>
    public void Init()
    {
        quelle = GetComponent<AudioSource>();
    }

    public void LoadAudio(AudioClip par)
    {
        kommentar = par;
        quelle.clip = par;
    }

    public void ClearAudio()
    {
        quelle.Stop();
        LoadAudio(null);
    }

    public AudioClip GetAudioClip() { return kommentar; }

    public bool GetHasARecord() { return kommentar != null; }

    /// <summary>
    /// Records from the default microphone (null device) without looping, for at least 1 second.
    /// Playback is stopped first.
    /// </summary>
    public void StartRecording(int sekunden)
    {
        quelle.Stop();
        aufnahme = Microphone.Start(null, false, Mathf.Max(1, sekunden), frequenz);
    }

    //Aufnahme beenden und auf die aufgenommene Laenge gekuerzt als Kommentar behalten
    public void StopRecordingAndSave()
    {
        // While still recording, GetPosition gives the samples captured so far. If the clip
        // already filled up and the microphone stopped, the full clip length is used.
        int laenge = Microphone.IsRecording(null) ? Microphone.GetPosition(null) : (aufnahme != null ? aufnahme.samples : 0);
        Microphone.End(null);
        if (aufnahme == null || laenge <= 0)
            return;
        // GetData fills interleaved samples, so the buffer holds length × channels floats.
        float[] daten = new float[laenge * aufnahme.channels];
        aufnahme.GetData(daten, 0);
        AudioClip neu = AudioClip.Create("AudioComment", laenge, aufnahme.channels, aufnahme.frequency, false);
        neu.SetData(daten, 0);
        LoadAudio(neu);
        aufnahme = null;
    }

    //Aufnahme verwerfen, der alte Kommentar bleibt
    public void JustStopRecording()
    {
        Microphone.End(null);
        aufnahme = null;
    }

    public void PlayAudioFrom(float zeit)
    {
        // A time at or past the end plays nothing and leaves current playback untouched.
        if (kommentar == null || zeit >= kommentar.length)
            return;
        quelle.clip = kommentar;
        quelle.time = zeit;
        quelle.Play();
    }

    public void PausePlay()
    {
        quelle.Pause();
    }

    public void SetVolumeMute(bool par)
    {
        quelle.mute = par;
    }
}
