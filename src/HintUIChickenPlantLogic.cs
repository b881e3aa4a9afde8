/*
 * Manages the chicken plant's two-part request for gems and fruit, stored on the world model's
 * ChickenPlant and shown as a pair of hints at two anchors. A new request is drawn on construction
 * or Show when none is pending and the level system still has something locked. GiveRequest counts
 * deliveries down; when both counts reach zero the plant lays an egg and a new request is drawn at
 * once. Logic re-sends the hints each time the cooldown elapses.
 */
using UnityEngine;

using System;

public class HintUIChickenPlantLogic : HintUILogic
{
    private WorldModel _world;
    private LevelSystem _experienceSystem;

    private Transform _hintAnchor2;

    public HintUIChickenPlantLogic(WorldModel world, HZViewEventBus viewBus, Transform anchor, Transform anchor2) : base (viewBus, anchor)
    {
        _world = world;
        _experienceSystem = world.ExperienceSystem;

        _hintAnchor2 = anchor2;

        SetCoolDownTimer();

        if (!HasRequest () && CanCreateWants ())
        {
            CreateWants();
        }
    }

    public Mood Mood { get { return _world.ChickenPlant.RequestedMood; } private set { _world.ChickenPlant.RequestedMood = value; } }
    public int Gems { get { return _world.ChickenPlant.RequestedGemCount; } private set { _world.ChickenPlant.RequestedGemCount = value; } }
    public int Fruits { get { return _world.ChickenPlant.RequestedAmount; } private set { _world.ChickenPlant.RequestedAmount = value; } }

    public override void Show ()
    {
        if (!HasRequest() && CanCreateWants ())
        {
            CreateWants();
        }

        if (HasRequest ()) {
            SendDoubleHintRequest (CreateDoubleRequest (-1f));
            _active = false; // No pulsating when ChickenPlant
        }
    }
    
    public override void Hide ()
    {
        _viewBus.OnHideHintUI.PublishIfValid(_hintAnchor);
        _viewBus.OnHideHintUI.PublishIfValid(_hintAnchor2);

        // Hiding restarts the cooldown from now with a fresh random length.
        _lastRequestTime = Time.realtimeSinceStartup;
        SetCoolDownTimer();
        _active = true;
    }

    protected override void Logic ()
    {
        if (CoolDownHasElapsed () && HasRequest ()) {
            _lastRequestTime = Time.realtimeSinceStartup;
            SendDoubleHintRequest (CreateDoubleRequest (10f));
        }
    }

    protected override void SetCoolDownTimer ()
    {
        // Integer Random.Range excludes the upper bound, so the cooldown is a whole number from
        // 300 to 599.
        _cooldownRequest = UnityEngine.Random.Range(300, 600); 
    }

    public bool WantsFruit (Mood mood)
    {
        // A mood match alone is not enough; with no fruit requested, nothing is wanted.
        if (Fruits == 0) {
            return false;
        }
        return mood == Mood;
    }

    public bool GiveRequest(HintType type)
    {
        bool isComplete = false;
        // A delivery of a type no longer requested changes no count, but the hints are still
        // re-sent below.
        if (type == HintType.GEM && Gems > 0)
        {
            Gems--;
            if (Gems == 0)
            {
                isComplete = true;
                _viewBus.OnLargeBurstOnHintUI.PublishIfValid(_hintAnchor);
                _viewBus.OnChickenPlantRequestComplete.PublishIfValid(_hintAnchor);
                WaitFor.Wait(0.55f, () => _viewBus.OnHideHintUI.PublishIfValid(_hintAnchor));
            }
            else
            {
                _viewBus.OnSmallBurstOnHintUI.PublishIfValid(_hintAnchor);
            }
        }
        else if (type == HintType.FRUIT && Fruits > 0)
        {
            Fruits--;
            if (Fruits == 0)
            {
                isComplete = true;
                _viewBus.OnLargeBurstOnHintUI.PublishIfValid(_hintAnchor2);
                _viewBus.OnChickenPlantRequestComplete.PublishIfValid(_hintAnchor2);
                WaitFor.Wait(0.55f, () => _viewBus.OnHideHintUI.PublishIfValid(_hintAnchor2));
            }
            else
            {
                _viewBus.OnSmallBurstOnHintUI.PublishIfValid(_hintAnchor2);
            }
        }

        // Once both counts are zero the request closes; otherwise the hints are re-sent with the
        // new counts and the cooldown restarts.
        if (Gems == 0 && Fruits == 0)
        {
            CompletedRequest();
        }
        else
        {
            _lastRequestTime = Time.realtimeSinceStartup;
            SendDoubleHintRequest (CreateDoubleRequest (-1f));
        }

        // True only when this delivery brought its own type's count to zero.
        return isComplete;
    }

    private bool HasRequest()
    {
        return Fruits > 0 || Gems > 0;
    }

    private void CompletedRequest()
    {
        Gems = 0;
        Fruits = 0;
        GameContext.Instance.ViewBus.OnChickenPlantLayEgg.Publish();
        CreateWants();
    }

    private DoubleHintRequest CreateDoubleRequest(float timeout)
    {
        SingleHintRequest request1 = new SingleHintRequest(_hintAnchor, HintType.GEM, Mood, timeout, Gems, true);
        SingleHintRequest request2 = new SingleHintRequest (_hintAnchor2, HintType.FRUIT, Mood, timeout, Fruits, true);

        return new DoubleHintRequest(request1, request2);
    }

    private void CreateWants()
    {
        // The gem count is the natural log of TotalCubesGiven + 2, truncated. For 0 given, ln 2 ≈
        // 0.69 gives 0; for 6 given, ln 8 ≈ 2.08 gives 2.
        Gems = (int)Mathf.Log(GameContext.Instance.WorldModel.TotalCubesGiven + 2);

        Mood lastMood = Mood;
        // Integer Random.Range picks 0 to 8, and the loop redraws until the mood differs from the
        // previous request's.
        do {
            Mood = (Mood)UnityEngine.Random.Range(0, 9);
        } while (Mood == lastMood);

        // Dont want any fruits before egg 4
        if (GameContext.Instance.WorldModel.TotalCubesGiven > 3) {
            // Fruit is 1.3 times the gems, truncated: 2 gems ask for 2 fruits and 4 gems for 5.
            Fruits = (int)(Gems * 1.3f);
        } else {
            Fruits = 0;
        }
        LocalyticsManager.TagChickenPlantRequest(_world.ChickenPlant);
    }

    private bool CanCreateWants ()
    {
        return _experienceSystem.NotAllUnlocked ();
    }
}
