/*
 * Singleton that holds the constellation view's input state and mode. The pointer and swipe
 * methods only dispatch named events. The Drag and ThrowSpeed setters scale raw input before
 * storing it, so their getters return the scaled values.
 */
using System.CodeDom;
using UnityEngine;

public class ConstellationModel
{
    public const string MODE_COLLECTIBLES = "collectibles";
    public const string MODE_CONSTELLATIONS = "constellations";
    private float _drag = 0f;
    private float _throwSpeed = 0f;
    private float _collectiblesX;
    private EventDispatcher _dispatch;
    private static ConstellationModel _instance;
    private string _mode = string.Empty;
    private bool _onLastConstellation = false;

    public static ConstellationModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConstellationModel();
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

    /// <summary>
    /// Negative, so stored drag has the opposite sign to the input; larger canvas scale factors
    /// shrink it.
    /// </summary>
    private float DragFactor { get { return UICanvasView.MainCanvas.scaleFactor * -650; } }

    public float Drag
    {
        get { return _drag; }
        // Example: a 1920x1080 screen at scale factor 1 gives 100 * (1.778 / -650) ≈ -0.274.
        set { var widthRatio = (float)Screen.width / (float)Screen.height; _drag = value * (widthRatio / DragFactor); }
    }

    public void OnPointerDown() { Dispatch.DispatchEvent("pointerDown"); }

    public void OnPointerUp() { Dispatch.DispatchEvent("pointerUp"); }

    public float ThrowSpeed
    {
        get { return _throwSpeed; }
        // Example: an input of 200 is stored as -1.1.
        set { _throwSpeed = value * -0.0055f; }
    }

    public string Mode
    {
        get { return _mode; }
        // Fires "change" on every assignment, even when the value is the same.
        set { _mode = value; Dispatch.DispatchEvent("change"); }
    }

    public bool IsOnLastConstellation
    {
        get { return _onLastConstellation; }
        // Unlike Mode, setting this dispatches no event.
        set { _onLastConstellation = value; }
    }

    public void OnSwipeLeft() { Dispatch.DispatchEvent("swipeLeft"); }

    public void OnSwipeRight() { Dispatch.DispatchEvent("swipeRight"); }
}
