/*
 * Builds a horizontally scrolling list of outfit items for the actor the camera is locked on,
 * marking which are collected and which is equipped, and equips an item on click or on a short
 * press and release. Setup rebuilds the item list and a name-to-index map in a fixed order: the
 * "none" slot, mood constellations, mixed-mood constellations, mood plushies, then collectible
 * scannables. An outfit-unlocked event only records the id. The next OnEnable looks up its index,
 * and a coroutine scrolls to that item and animates it. Pointer handling relies on items reporting
 * hover through OnEnterHighLightItem and OnExitHighLightItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OutfitComponent : HudElement, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private OutfitComponentItem _itemPrefab;
    [SerializeField] private ScrollRect _scrollArea;
    [SerializeField] private GameObject _itemContainer;
    [SerializeField] private float _dragDist;

    /// <summary>
    /// Maps a model name (or "none") to its slot; values match positions in _outfits because
    /// skipped entries never create an item.
    /// </summary>
    private Dictionary<string, int> _outfitPosition;
    private RalratecActor _actor;

    private List<OutfitComponentItem> _outfits = new List<OutfitComponentItem>();
    private OutfitComponentItem _selectedItem;
    private OutfitComponentItem _highlightedItem;
    private Vector2 _startPress;
    private string _idToUnlock;
    private bool _press;
    private bool _unlocking = false;

    private void OnEnable()
    {
        if (_unlocking && !string.IsNullOrEmpty(_idToUnlock))
        {
            // On a missing key it returns before clearing _unlocking and _idToUnlock, so the
            // lookup is retried on the next enable.
            if (!_outfitPosition.ContainsKey(_idToUnlock))
            {
                Debug.LogWarning("Warning: Unable to find key " + _idToUnlock + " in list");
                return;
            }
            int index = _outfitPosition[_idToUnlock];
            _unlocking = false;
            _idToUnlock = null;
            StartCoroutine(WaitFrameToJumpToLocation(index));
        }
    }

    IEnumerator WaitFrameToJumpToLocation(int index)
    {
        _outfits[index].ItemUnlocked(false);
        // Waiting to end of frame lets the layout size the content before its width is read.
        yield return new WaitForEndOfFrame();

        // Example: index 3 of 10 entries gives 0.3; with content 2000 wide, the offset is 300 and
        // content x becomes -300.
        float percent = (float)index / (float)_outfitPosition.Count;
        float offset = percent * _scrollArea.content.rect.width * 0.5f;
        _scrollArea.content.anchoredPosition = new Vector2(-offset, _scrollArea.content.anchoredPosition.y);

        _outfits[index].AnimateUnlock();
    }

    protected override void Awake()
    {
        base.Awake();
        // Awake runs before OnEnable on the same object, so the map exists by the time OnEnable
        // reads it.
        _outfitPosition = new Dictionary<string, int>();
        if (_scrollArea == null)
        {
            _scrollArea = GetComponent<ScrollRect>();
            if(_scrollArea == null)
            {
                _scrollArea = GetComponentInChildren<ScrollRect>();
            }
        }
        HZPureEventBus.Instance.OnOutfitUnlocked.Subscribe(UnlockToAnimate);
    }

    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        // When the locked-on object is not a RalratecActor, the previous items stay, but the
        // scroll is still reset to the start.
        if(showing)
        {
            RalratecActor actor = CameraManager.Instance.LockedOnObject as RalratecActor;
            if (actor != null)
            {
                Setup(actor);
            }
            _scrollArea.content.anchoredPosition = Vector2.zero;
        }
        return showing;
    }

    public void Setup(RalratecActor actor)
    {
        // Clears both the items and the map, so the Add calls below start from an empty
        // dictionary.
        RemoveOutfits();

        _selectedItem = null;
        _actor = actor;
        Mood mood = actor.Mood;

        int index = 0;
        // The "none" slot is always unlocked, and it is equipped when the actor has no outfit id.
        CreateOutfit(mood, null, true, string.IsNullOrEmpty(_actor.OutfitID));
        // Dictionary.Add throws on a repeated key, so each model name may appear only once across
        // all four sources.
        _outfitPosition.Add("none", index);
        List<CollectionConstellation> dataList = GameContext.Instance.ViewAssets.ConstellationsFromMood(_actor.Mood);
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].model == null)
                { continue; }

                bool collected = GameContext.Instance.WorldModel.CollectedInventory.Collected.Contains(dataList[i].model.name);
                bool equppied = _actor.OutfitID == dataList[i].model.name;
                CreateOutfit(mood, dataList[i], collected, equppied);
                // The index is incremented before Add, so the first model gets slot 1 after "none"
                // at 0.
                index++;
                _outfitPosition.Add(dataList[i].model.name, index);
            }
        }

        // Mixed-mood constellations are appended for every actor, but their items are still set up
        // with the actor's mood.
        dataList = GameContext.Instance.ViewAssets.ConstellationsFromMood(Mood.MixyMarvellous);
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].model == null)
                { continue; }

                bool collected = GameContext.Instance.WorldModel.CollectedInventory.Collected.Contains(dataList[i].model.name);
                bool equppied = _actor.OutfitID == dataList[i].model.name;
                CreateOutfit(mood, dataList[i], collected, equppied);
                index++;
                _outfitPosition.Add(dataList[i].model.name, index);
            }
        }

        List<ScannablePlush> scannablePlushs = GameContext.Instance.ViewAssets.GetScannablePlushiesFromMood(_actor.Mood);
        if (scannablePlushs != null)
        {
            for (int i = 0; i < scannablePlushs.Count; i++)
            {
                if (scannablePlushs[i].model == null)
                { continue; }

                bool collected = GameContext.Instance.WorldModel.CollectedInventory.Collected.Contains(scannablePlushs[i].model.name);
                bool equppied = _actor.OutfitID == scannablePlushs[i].model.name;

                CreateOutfitFromModel(mood, scannablePlushs[i].model, collected, equppied);
                index++;
                _outfitPosition.Add(scannablePlushs[i].model.name, index);
            }
        }

        List<Scannable> scannables = GameContext.Instance.ViewAssets.GetScannablesFromCategory(ScannableCategory.Collectible);
        if (scannables != null)
        {
            for (int i = 0; i < scannables.Count; i++)
            {
                // Only scannables that are ScannableModel instances with a model become items.
                ScannableModel scanable = scannables[i] as ScannableModel;
                if (scanable == null || scanable.model == null)
                { continue; }

                bool collected = GameContext.Instance.WorldModel.CollectedInventory.Collected.Contains(scanable.model.name);
                bool equppied = _actor.OutfitID == scanable.model.name;

                CreateOutfitFromModel(mood, scanable.model, collected, equppied);
                index++;
                _outfitPosition.Add(scanable.model.name, index);
            }
        }
    }

    public void EquipOutfit(OutfitComponentItem item)
    {
        if(_actor == null)
        {
            Debug.LogWarning("Warning: Unable to equip outfit, actor is null");
            return;
        }
        // The previous selection is unequipped first; if the same item is passed, it goes false
        // then true.
        if(_selectedItem != null)
        {
            _selectedItem.ItemEquppied(false);
        }

        _selectedItem = item;
        _selectedItem.ItemEquppied(true);
        _actor.EquipOutfit(item.OutfitID);
    }
    
    public void Enter()
    {
        gameObject.SetActive(true);
    }

    public void Exit()
    {
        gameObject.SetActive(false);
        RemoveOutfits();
    }

    public void OnEnterHighLightItem(OutfitComponentItem item)
    {
        _highlightedItem = item;
    }

    public void OnExitHighLightItem(OutfitComponentItem item)
    {
        _highlightedItem = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press is recorded only while an item is hovered.
        if(_highlightedItem != null)
        {
            _startPress = eventData.position;
            _press = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_highlightedItem != null && _press)
        {
            // Only horizontal travel counts: with _dragDist 20, a press at x 100 released at 112
            // equips, while a release at 130 is treated as a scroll drag.
            float dist = Mathf.Abs(eventData.position.x - _startPress.x);
            if (dist < _dragDist && !_highlightedItem.Equppied && _highlightedItem.Unlocked)
            {
                EquipOutfit(_highlightedItem);
            }
        }
        // Reset on every release, so a later release without a fresh press does nothing.
        _press = false;
    }
    public void OnOutfitClicked(OutfitComponentItem item)
    {
        // Unlike the pointer path, this does not skip an item that is already equipped.
        if(item.Unlocked)
        {
            EquipOutfit(item);
        }
    }

    void UnlockToAnimate(string id)
    {
        // Only stores the id; the scroll and animation happen on the next OnEnable.
        _unlocking = true;
        _idToUnlock = id;
    }

    void RemoveOutfits()
    {
        if (_outfits == null)
		{
			return;
		}
        for(int i = 0; i < _outfits.Count; i++)
        {
            // Destroy is deferred by Unity to the end of the frame, while the list and map are
            // cleared immediately.
            Destroy(_outfits[i].gameObject);
        }
        _outfits.Clear();
        _outfitPosition.Clear();
    }

    void CreateOutfit(Mood mood, CollectionConstellation data, bool unlocked, bool equppied)
    {
        // A null data means the "none" slot, which gets a null id and model.
        if(data != null && data.model == null)
        {
            return;
        }

        OutfitComponentItem item = Instantiate(_itemPrefab);
        // Names come from the count before this item is added, so the first item is Item_0.
        item.name = "Item_" + _outfits.Count;
        if (data == null)
        {
            item.Setup(this, mood, null, null, unlocked, equppied);
        }
        else
        {
            item.Setup(this, mood, data.model.name, data.model, unlocked, equppied);
        }
        item.transform.SetParent(_itemContainer.transform, false);

        // When several items report equipped, the last one created becomes the selection.
        if (equppied)
        {
            _selectedItem = item;
        }

        _outfits.Add(item);
        // While an unlock is pending for this entry, Setup runs again with unlocked false.
        if (data != null && _unlocking && _idToUnlock == data.name)
        {
            item.Setup(this, mood, data.model.name, data.model, false, equppied);
        }
    }

    void CreateOutfitFromModel(Mood mood, GameObject model, bool unlocked, bool equppied)
    {
        // Callers skip null models, since model.name is read here without a check.
        OutfitComponentItem item = Instantiate(_itemPrefab);
        item.name = "Item_" + _outfits.Count;
        item.Setup(this, mood, model.name, model, unlocked, equppied);
        item.transform.SetParent(_itemContainer.transform, false);
        
        if(equppied)
        {
            _selectedItem = item;
        }

        _outfits.Add(item);
        if (_unlocking && _idToUnlock == model.name)
        {
            item.Setup(this, mood, model.name, model, false, equppied);
        }
    }
}
