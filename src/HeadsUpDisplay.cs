/*
 * Singleton HUD that instantiates every HudElement prefab under Resources "UI/HUD", parents each
 * under itself forced hidden, and sends each mode change to all of them. SetMode applies a mode at
 * once or, with a delay, stores it for Update to apply later. PreviousMode keeps the mode that was
 * replaced, unless the call that set that mode passed recordHistory false.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadsUpDisplay : ViewBehaviour
{
    public static HeadsUpDisplay Instance { get; private set; }

    public enum Mode
    {
        None = 0,
        Game,
        Tree,
        ChickenPlant,
        RalratecFeeding,
        RalratecDressing,
        RalratecTalking,
        LockingOn,
        HideSeek,
        GenericDialog,
        UltimatePlot,
        Gems,
        GooTapping,
        FruitCollecting,
        LDC,
        BigBadOnly,
        LittleDreamerOnly,
        GooSpending,
        CloseOnly,
        ChickenPlantFeeding,
        TrayOnly,
        FindBigBad
    }

    public Mode CurrentMode { get { return _currentMode; } }
    public Mode PreviousMode { get { return _previousMode; } }

    private Mode _previousMode = Mode.None;
    /// <summary>
    /// Holds the recordHistory flag of the call that set the current mode. After SetMode(A, 0,
    /// false) and then SetMode(B), PreviousMode is not changed to A.
    /// </summary>
    private bool _recordHistory = true;
    private bool _recordNextHistory = false;

    private Mode _nextMode = Mode.None;
    private float _delay = 0f;

    private Mode _currentMode = Mode.None;
    private readonly List<HudElement> _elements = new List<HudElement>();

    protected override void Init()
    {
        // Instance is set in Init, separately from Awake, which builds the element list.
        Instance = this;
    }

    void Awake()
    {
        _currentMode = Mode.None;

        HudElement[] elements = Resources.LoadAll<HudElement>("UI/HUD");
        foreach (var e in elements)
        {
            HudElement element = Instantiate(e);
            element.transform.SetParent(transform, false);
            element.GetComponent<HideableElement>().ForceState(false);
            _elements.Add(element);
        }
    }

    public void ClearPreviousMode()
    {
        _previousMode = Mode.None;
    }

    public void SetMode(Mode mode, float delay = 0f, bool recordHistory = true)
    {
        // A request for the current mode does nothing and leaves any pending delayed mode in
        // place.
        if (mode != _currentMode)
        {
            _delay = delay;
            if (_delay == 0f)
            {
                if (mode == Mode.Game && !GameContext.Instance.WorldModel.HasThirdTreasure && GameContext.Instance.WorldModel.HasLittleDreamer)
                {
                    OnboardingSendOffDialog.LittleDreamerTimer3();
                }

                // Game is swapped for FindBigBad while big bads exist, so callers asking for Game
                // may get FindBigBad as the current mode.
                if (mode == Mode.Game && GameContext.Instance.WorldModel.BigBads.Count > 0)
                {
                    mode = Mode.FindBigBad;
                }


                if (_recordHistory)
                {
                    _previousMode = _currentMode;
                }
                _recordHistory = recordHistory;

                _currentMode = mode;

                foreach (var e in _elements)
                {
                    e.HandleMode(mode);
                }
            }
            else
            {
                // Each delayed call overwrites the pending mode, flag and timer, so only the last
                // one is applied.
                _recordNextHistory = recordHistory;
                _nextMode = mode;
            }
        }
    }

    /// <summary>
    /// Sends None only to the given element, leaving the others as they are. The next mode change
    /// shows it again if that mode uses it.
    /// </summary>
    public void DontShowActiveElement(HudElement element)
    {
        for(int i = 0; i < _elements.Count; i++)
        {
            if(_elements[i] == element)
            {
                element.HandleMode(Mode.None);
            }
        }
    }

    public void HideElement(string name)
    {
        for(int i = 0; i < _elements.Count; i++)
        {
            // Matches GameObject names. Unity gives instantiated copies a "(Clone)" suffix, so the
            // name passed in must include it.
            if(_elements[i].name == name)
            {
                _elements[i].HandleMode(Mode.None);
            }
        }
    }
    void Update()
    {
        if (_delay > 0f)
        {
            // Counts down in scaled time. When the delay runs out, SetMode is called with no
            // delay, which still skips the change if the pending mode is already current.
            _delay -= Time.deltaTime;
            if (_delay <= 0f)
            {
                _delay = 0f;
                SetMode(_nextMode, 0f, _recordNextHistory);
            }
        }
    }
}
