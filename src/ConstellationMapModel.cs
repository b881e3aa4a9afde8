/*
 * Keeps one shared mood for the constellation map and tells listeners about changes through a
 * dispatcher that is created on first use. Listeners subscribe through Dispatch and read
 * CurrentMood again when "change" fires.
 */
using System.CodeDom;
using UnityEngine;

public class ConstellationMapModel
{
    private EventDispatcher _dispatch;
    private static ConstellationMapModel _instance;
    /// <summary>
    /// Starts at Mood.Count, so setting any other mood the first time fires "change".
    /// </summary>
    private Mood _currentMood = Mood.Count;

    public static ConstellationMapModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConstellationMapModel();
            }
            return _instance;
        }
    }

    public EventDispatcher Dispatch
    {
        get
        {
            if (_dispatch == null)
            {
                _dispatch = new EventDispatcher();
            }
            return _dispatch;
        }
    }

    public Mood CurrentMood
    {
        get { return _currentMood; }
        set
        {
            // Setting the same mood again returns early without dispatching.
            if (_currentMood == value) { return; }
            _currentMood = value;
            Dispatch.DispatchEvent("change");
        }
    }
}
