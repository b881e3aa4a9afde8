/*
 * Drives the treasure holder in the resource UI. It shows the next unplanted treasure of the
 * current mood, lets the player drag it onto the world, and publishes view and input events along
 * the way. Bus events and SetMood all funnel into ShowTreasure, which sets activeTreasure, toggles
 * the icon and shadow, and republishes the unplanted count. keepTreasureHidden records that the
 * holder went empty, so ShowNextAvailableTreasure stops refilling it. A separate throw animation
 * slides the treasure in from off screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Displays next unplanted treasure to plant and communicates with view and input busses.
/// </summary>
public class TreasureUI : ResourceUI
{
    public RectTransform treasure;
    public Image treasureIcon;
    /// <summary>
    /// The treasure currently in the holder, or null when the holder is empty. It is the treasure
    /// passed with every grow request and every pointer event.
    /// </summary>
    TreasureModel activeTreasure;
    bool keepTreasureHidden;
    Mood _mood;

    [SerializeField]
    private GameObject _shadow;
    [SerializeField]
    private RectTransform _treasureSlider;
    [SerializeField]
    private RectTransform _treasureHeightSlider;

    /// <summary>
    /// Seconds for the horizontal slide in AnimateThrow. The rise and the fall each take half of
    /// this, 0.275 seconds.
    /// </summary>
    const float _tossTime = 0.55f;

    protected override void Init()
    {
        base.Init();
        //This is a view event.
        _eventBus.OnTreasureObtained.Subscribe(ShowTreasure);
        _eventBus.OnTreasureConsumed.Subscribe(HandleTreasureConsumed);
        _eventBus.OnShowTreasure.Subscribe(ShowTreasure);
    }

    /// <summary>
    /// Clears the hidden flag first so that ShowNextAvailableTreasure is allowed to fill the holder
    /// for the new mood.
    /// </summary>
    public void SetMood(Mood mood)
    {
        _mood = mood;
        keepTreasureHidden = false;
        OnResourceAmountChanged(0, _worldModel.TreasureInventory.CountUnplantedTreasures(_mood));
        ShowNextAvailableTreasure();
    }


    protected override void HandleEnabled()
    {
        OnResourceAmountChanged(0, _worldModel.TreasureInventory.CountUnplantedTreasures(_mood));
        // On re-enable, a treasure already in the holder is shown again as is rather than replaced
        // by the next one in the inventory.
        if (activeTreasure != null)
        {
            ShowTreasure(activeTreasure);
        }
        else
        {
            ShowNextAvailableTreasure();
        }
        _viewBus.OnResourceUITreasureVisible.Publish(activeTreasure);
    }

    /// <summary>
    /// Publish an OnResourceUITreasureHidden event for other classes to respond to
    /// </summary>
    protected override void HandleDisabled()
    {
        _viewBus.OnResourceUITreasureHidden.Publish();
    }

    /// <summary>
    /// Works out what a drop on a tile means and returns whether a grow request was published. It
    /// returns false for a null tile or any other kind of tile.
    /// </summary>
    protected override bool HandleUpOnTile(Tile hitTile)
    {
        if (hitTile != null)
        {
            if (hitTile.TileModel is TreeModel)
            {
                bool published =
                    _inputBus.OnGrowTreeFromTreasure.PublishIfValid(hitTile.TileModel as TreeModel, activeTreasure);

                if (published == false)
                {
                    _viewBus.OnTriedToGrowTreeFromWrongTreasure.Publish();
                }

                return published;
            }
            else if (hitTile is GroundTile)
            {
                // A ground tile maps to the garden whose mood matches the ground's creep mood.
                // With no such garden the drop fails without an event; if that garden's tree
                // rejects the treasure, the wrong-treasure event fires.
                GroundModel ground = ((GroundTile)hitTile).Ground;
                MoodGardenModel garden = _worldModel.MoodGardens
                    .Find(g => g.Mood == ground.CreepMood);

                if (garden != null && 
                    _inputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, activeTreasure) == false)
                {
                    _viewBus.OnTriedToGrowTreeFromWrongTreasure.Publish();
                    return false;
                }
                return garden != null;
            }
            else if (hitTile.TileModel is FruitModel)
            {
                // A fruit drop targets the fruit's parent tree. A rejected request in this branch
                // publishes no wrong-treasure event.
                return _inputBus.OnGrowTreeFromTreasure.PublishIfValid(
                    ((FruitModel)(hitTile.TileModel)).Parent as TreeModel, // if fruit, find parent treasure
                    activeTreasure);
            }
        }
        return false;
    }

    protected override void HandlePointerDown()
    {
        _viewBus.OnResourceUITreasurePointerDown.Publish(activeTreasure);
        // The shadow fades out while the treasure is picked up and fades back in through
        // OnItemReturning.
        ShowShadow(false);
    }

    protected override void OnItemReturning()
    {
        ShowShadow(true);
    }

    protected override void HandlePointerUp()
    {
        _viewBus.OnResourceUITreasurePointerUp.Publish(activeTreasure);
    }

    protected override void HandleDrag(Vector2 pointerPosition, Vector2 delta)
    {
        _viewBus.OnResourceUITreasureDrag.Publish(pointerPosition);
    }

    private void HandleTreasureConsumed(TreasureModel treasure)
    {
        // Consuming the held treasure, or any treasure while the holder is empty, refills the
        // holder. Consuming some other treasure, or a null one, only refreshes the count.
        if (treasure != null && (treasure == activeTreasure || activeTreasure == null))
        {
            activeTreasure = null;
            ShowNextAvailableTreasure();
        }
        else
        {
            OnResourceAmountChanged(0, _worldModel.TreasureInventory.CountUnplantedTreasures(_mood));
        }
    }

    private void ShowNextAvailableTreasure()
    {
        // After an empty result hides the holder, only a direct ShowTreasure call from an event
        // or a new mood shows it again.
        if (!this.keepTreasureHidden)
        {
            ShowTreasure(_worldModel.TreasureInventory.GetNextUnplantedTreasure(_mood));
        }
    }

    private void ShowTreasure(TreasureModel t)
    {
        activeTreasure = t;
        if (activeTreasure != null)
        {
            treasure.gameObject.SetActive(true);
            // While the treasure is held by Hanazuki the shadow is not shown here; AnimateThrow
            // shows it when the treasure lands.
            if (!treasureIsFromHanazuki)
            {
                ShowShadow(true);
            }
            // Resets any drag offset so the icon sits back in its slot.
            treasure.anchoredPosition = Vector2.zero;

            // Sprites are looked up by treasure Id, so TreasureSprites needs an entry for every Id
            // that can reach the holder.
            treasureIcon.sprite = _viewAssets.TreasureSprites[activeTreasure.Id];
            treasureIcon.color = new Color(1f, 1f, 1f, 1f);
            _viewBus.OnTreasureAppearedInHolder.Publish(activeTreasure.Mood);
            this.keepTreasureHidden = false;
        }
        else
        {
            this.treasure.gameObject.SetActive(false);
            ShowShadow(false);
            treasureIcon.color = new Color(0f, 0f, 0f, 0f);
            // Marks the holder as empty so later ShowNextAvailableTreasure calls do nothing.
            this.keepTreasureHidden = true;
        }
        _viewBus.OnResourceUITreasureChanged.Publish(activeTreasure);
        OnResourceAmountChanged(0, _worldModel.TreasureInventory.CountUnplantedTreasures(_mood));
    }

    private bool treasureIsFromHanazuki = false;

    public void HoldByHanazuki()
    {
        // Parks the slider 1500 units to the left, the same point AnimateThrow starts from.
        _treasureSlider.anchoredPosition = new Vector2(-1500, 0);
        ShowShadow(false);
        treasureIsFromHanazuki = true;
    }

    public void AnimateThrow()
    {
        SFXManager.Instance.Play("HanazukiGiveTreasure", "UI");
        // Slides the treasure from x -1500 to 0 over 0.55 seconds.
        _treasureSlider.gameObject.AnimateUIPositionTo(new Vector2(0,0), _tossTime, EaseMode.InOut, EaseType.None, new Vector2(-1500,0));
        // Lifts the treasure 500 units in 0.275 seconds; the callback then drops it back in
        // another 0.275 seconds. Together these make an arc that ends with the shadow reappearing.
        _treasureHeightSlider.gameObject.AnimateUIPositionTo(new Vector2(0, 500), _tossTime / 2f, EaseMode.Out, EaseType.Quadratic, new Vector2(0, 0),0,

            ()=>{
                _treasureHeightSlider.gameObject.AnimateUIPositionTo(new Vector2(0, 0), _tossTime / 2f, EaseMode.In, EaseType.Quadratic, new Vector2(0, 500), 0,
                    ()=> {
                        ShowShadow(true);
                    });
            });
    }

    private void ShowShadow(bool doShow)
    {
        // When no shadow is assigned, both show and hide do nothing.
        if (_shadow != null)
        {
            if (doShow)
            {
                _shadow.FadeIn(0.05f, EaseMode.In, EaseType.Quadratic);
            }
            else
            {
                _shadow.FadeOut(0.1f, EaseMode.Out, EaseType.Quadratic);
            }
        }
    }
}
