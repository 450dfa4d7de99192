/*
 * Serializable timing records: a Video_DataModel holds a start and end time and a list of
 * PauseEvent ranges, each with its own start and end. Every time defaults to -1 until it is set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PauseEvent
{
    private float startPause = -1;
    private float endPause = -1;

    public PauseEvent() { }

    public PauseEvent(float parStartPause, float parEndPause)
    {
        this.startPause = parStartPause;
        this.endPause = parEndPause;
    }

    public float StartPause
    {
        get
        {
            return this.startPause;
        }
        set
        {
            this.startPause = value;
        }
    }

    public float EndPause
    {
        get
        {
            return this.endPause;
        }
        set
        {
            this.endPause = value;
        }
    }
}

[System.Serializable]
public class Video_DataModel
{
    private List<PauseEvent> pauseEventsListe;

    private float startTime = -1;
    private float endTime = -1;

    /// <summary>
    /// This constructor leaves the pause list null; only the two-argument one creates an empty
    /// list.
    /// </summary>
    public Video_DataModel()
    {
    }

    public Video_DataModel(float parStartTime, float parEndTime) :this()
    {
        this.startTime = parStartTime;
        this.endTime = parEndTime;
        this.pauseEventsListe = new List<PauseEvent>();
    }

    //pubic getter/setter properties:
    public float StartTime
    {
        get
        {
            return this.startTime;
        }
        set
        {
            this.startTime = value;
        }
    }
    public float EndTime
    {
        get
        {
            return this.endTime;
        }
        set
        {
            this.endTime = value;
        }
    }

    /// <summary>
    /// Returns the list itself, so adding to the returned list changes this model.
    /// </summary>
    public List<PauseEvent> PauseEventsListe
    {
        get
        {
            return pauseEventsListe;
        }
        set
        {
            this.pauseEventsListe = value;
        }
    }
}
