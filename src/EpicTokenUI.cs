/*
 * Drives the draggable UI token for an ultimate tile's epic tokens. It shows the current token's
 * icon, keeps the inventory count and each tile's remaining-token count in step, and handles
 * dropping the token on a matching epic marker. Bus subscriptions made in Init route show, collect
 * and consume events to this class. Collecting adds to the inventory and then points the camera at
 * the tile. Consuming removes one token from the inventory, advances the tile's collected count
 * and then either unlocks the tile or calls its CollectToken. Tokens are matched to tiles by the
 * name of the tile's icon prefab, so UpdateTokenIcon must set _tokenId before a drop can succeed.
 */
using System.Collections;
using System.Collections.Generic;
using Selrivia.Input;
using UnityEngine;

public class EpicTokenUI : ResourceUI
{
    #region Members

    //Serialized
    [SerializeField]
    private RectTransform       _iconRoot;
    [SerializeField]
    private RectTransform       _tokenIconBase;
    [SerializeField]
    private GameObject          _shadow;

    [SerializeField]
    private GameObject _token;  
    
    #endregion


    /// <summary>
    /// Taken from the world model in Init. Every token lookup scans it in order and takes the first
    /// tile whose icon prefab name matches.
    /// </summary>
    private List<UltimateTile> _ultTileList;
    private EpicTokenInventoryModel _inventory;

    private Vector3 _startScale;
    /// <summary>
    /// Name of the icon prefab currently shown. A drop only counts on a tile whose icon prefab has
    /// this name.
    /// </summary>
    private string _tokenId;


    /// <summary>
    /// Subscribes the handlers and caches the start scale, tile list and inventory that every later
    /// method reads.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        _eventBus.OnShowEpicToken.Subscribe(OnShowEpicToken);
        _eventBus.OnEpicTokenCollected.Subscribe(OnCollectEpicToken);
        _eventBus.OnEpicTokenConsumed.Subscribe(OnTokenConsumed);
        _viewBus.OnEpicTokenCollectedInWorldSpace.Subscribe(OnTokenCollectedInWorld);

        _startScale = transform.localScale;

        //get a reference to all ult tile
        _ultTileList     = _worldModel._ultimateTiles;

        //get reference to epic token inventory
        _inventory = _worldModel.EpicTokenInventory;
    }

    /// <summary>
    /// With an ultimate tile selected, shows that tile's icon and held count. With no tile
    /// selected, or a tile without an icon prefab, the display is left as it was.
    /// </summary>
    protected override void HandleEnabled()
    {
        if (SelectableController.Instance.Is<UltimateTile>() == false)
        {
            return;
        } 
        
        UltimateTile ultTile = SelectableController.Instance.GetSelected<UltimateTile>();

        if (ultTile == null || ultTile.UltimateInfo.IconPrefab == null)
        {
            return;
        }

        UpdateTokenIcon(ultTile.UltimateInfo.IconPrefab.name);

        int amount;
        // A token that was never collected has no dictionary entry, so the count falls back to 0.
        if (_inventory.TokenInventory.TryGetValue(ultTile.UltimateInfo.IconPrefab.name, out amount) == false)
        {
            amount = 0;
        }

        // Passes 0 first and the held amount second, as every other caller in this class does.
        OnResourceAmountChanged(0, amount);

    }

    protected override void HandleDisabled()
    {
        
    }

    /// <summary>
    /// Hides the shadow at pickup; OnItemReturning fades it back in if the item is not dropped on a
    /// match.
    /// </summary>
    protected override void HandlePointerDown()
    {
        _viewBus.OnResourceUIEpicPointerDown.Publish();

        if (_shadow != null)
        {
            _shadow.GetComponent<CanvasGroup>().alpha = 0.0f;
        }

        SFXManager.Instance.Play("ItemPickUp", "UI", 0.0f, null, true);
    }

    protected override void HandleDrag(Vector2 pointerPosition, Vector2 delta)
    {
        _viewBus.OnResourceUIEpicDrag.Publish(pointerPosition);
    }

    protected override void HandlePointerUp()
    {
        _viewBus.OnResourceUIEpicPointerUp.Publish();
    }

    /// <summary>
    /// A drop on a tile with a different icon name is refused. A match publishes the consume event,
    /// which OnTokenConsumed handles, then selects the tile, hides the token and lifts the tap
    /// limits.
    /// </summary>
    protected override bool HandleUpOnEpicMarker(UltimateTile ultimate)
    {
        if (ultimate.UltimateInfo.IconPrefab.name != _tokenId)
        {
            return false;
        }

        _eventBus.OnEpicTokenConsumed.Publish(ultimate.UltimateInfo.IconPrefab.name);
        SelectableController.Instance.SelectObject(ultimate);


        ShowCube(false);

        WorldInput.Instance.PreventDeselect = false;
        WorldInput.Instance.LimitTaps(false, new WorldInput.TapLimitTypes[0]);

        return true;
    }

    protected override void OnItemReturning()
    {
        if (_shadow != null)
        {
            _shadow.FadeIn(0.25f, EaseMode.In, EaseType.Quadratic);
        }
    }


    public void ShowCube(bool value)
    {
        _shadow.SetActive(value);
        _token.SetActive(value);
    }

    #region Event handling

    /// <summary>
    /// A token picked up in the world plays the base gain effect from its transform, then goes
    /// through the same collection path as a bus event.
    /// </summary>
    void OnTokenCollectedInWorld(Transform trans, string token)
    {
        OnGainedResourceInWorldSpace(trans);
        OnCollectEpicToken(token);
    }

    void OnShowEpicToken(string tokenId)
    {
        GetTokenData(tokenId);
        UpdateTokenIcon(tokenId);
    }

    /// <summary>
    /// Recomputes the tile's remaining count from the inventory amount held. OnTokenConsumed
    /// instead uses the tile's TokensCollected.
    /// </summary>
    void GetTokenData(string tokenId)
    {
        UltimateTile ultTile = GetTileFromTokenIconString(tokenId);
        if (ultTile == null)
        {
            Debug.LogWarning("Warning: Unable to get icon from tokenID " + tokenId);
            return;
        }

        int amount;
        if (_inventory.TokenInventory.TryGetValue(tokenId, out amount) == false)
        {
            amount = 0;
        }

        //update how many tokens needed to unlock the UI when show is called
        int remaining = ultTile.UltimateInfo.RequiredTokens - amount;
        //clamp the value so that it doesnt go less than 0
        if (remaining < 0)
        {
            remaining = 0;
        } 

        // Example: RequiredTokens 5 with 2 held stores 3; with 7 held, the raw -2 was clamped to 0
        // above.
        ultTile.UltimateModel.TokensRemaining = remaining;

        Debug.Log("Tokens remaing for " + tokenId + " " + ultTile.UltimateModel.TokensRemaining);
    
        //zero plus has been hardcoded here because we only want to update the amount the epic info panel
        OnResourceAmountChanged(0, amount);
    }    

    /// <summary>
    /// Adds the token and refreshes counts. After 0.35 s, it locks the camera onto the matching
    /// tile and passes ShowArrow as the lock-on callback.
    /// </summary>
    void OnCollectEpicToken(string tokenId)
    {

        _inventory.AddToken(tokenId);
        GetTokenData(tokenId);

        WaitFor.Wait(0.35f, ()=>
        {
            UltimateTile ult = GetTileFromTokenIconString(tokenId);

            CameraManager.Instance.LockOn(ult, ShowArrow, false);
        });

    }

    void ShowArrow()
    {
        ItemsTray.Instance.ShowArrow(0);
    }


    /// <summary>
    /// An unlocked tile refuses further tokens and leaves the inventory unchanged. Otherwise one
    /// token moves from the inventory to the tile.
    /// </summary>
    void OnTokenConsumed(string tokenId)
    {

        UltimateTile ultTile = GetTileFromTokenIconString(tokenId);
        if (ultTile == null)
        {
            Debug.LogWarning("Warning: Unable to get ult tile from " + tokenId);
            return;
        }

        if (ultTile.UltimateModel.IsUnlocked)
        {
            Debug.Log("Epic cannot collect anymore tokens, is already unlocked");
            return;
        }        

        _inventory.SubtractToken(tokenId);

        int amount;
        if (_inventory.TokenInventory.TryGetValue(tokenId, out amount) == false)
        {
            amount = 0;
        }

        OnResourceAmountChanged(0, amount);

        ultTile.UltimateModel.TokensCollected++;

        // Example: RequiredTokens 3 and TokensCollected now 3 gives a remaining count of 0, so the
        // level check below decides whether the tile unlocks.
        int remaining = ultTile.UltimateInfo.RequiredTokens - ultTile.UltimateModel.TokensCollected;
        if (remaining < 0)
        {
            remaining = 0;
        } 

        ultTile.UltimateModel.TokensRemaining = remaining;

        _eventBus.OnEpicTokensRemaning.PublishIfValid(tokenId, remaining);

        // Allows a RequiredLevel up to one above the current level, so level 4 unlocks
        // RequiredLevel 5 but not 6. With tokens still needed, or the level too low, CollectToken
        // is called instead.
        if (remaining == 0 && ultTile.UltimateInfo.RequiredLevel <= _worldModel.ExperienceSystem.Level + 1)
        {
            ultTile.EpicUnlock();
        }
        else
        {
            ultTile.CollectToken();
        }
        WorldInput.Instance.PreventDeselect = false;
    }

    /// <summary>
    /// Runs two 0.15 s phases: the scale eases up to 1.25 times the start scale with BackEaseIn,
    /// then back down with BackEaseOut. Example: a start scale of 1 gives an offset of 0.25,
    /// peaking near 1.25.
    /// </summary>
    IEnumerator CollectAnimation()
    {
        Vector3 endScale = (_startScale * 1.25f) - _startScale;

        float time  = Time.realtimeSinceStartup;
        float percent = 0.0f;

        while (percent < 1.0f)
        {
            // Uses real time, so the animation still advances when Time.timeScale is 0.
            percent = (Time.realtimeSinceStartup - time)/0.15f;

            if (percent > 1.0f)
            {
                percent = 1.0f;
            }

            float value = Ease.BackEaseIn(percent, 0.0f, 1.0f, 1.0f);

            transform.localScale = _startScale + endScale * value;

            yield return null;
        }


        Vector3 startScale = transform.localScale;
        // The second phase starts from wherever the first phase left the scale, so it ends exactly
        // on _startScale.
        endScale = _startScale - transform.localScale;

        time  = Time.realtimeSinceStartup;
        percent = 0.0f;

        while (percent < 1.0f)
        {
            percent = (Time.realtimeSinceStartup - time)/0.15f;

            if (percent > 1.0f)
            {
                percent = 1.0f;
            }

            float value = Ease.BackEaseOut(percent, 0.0f, 1.0f, 1.0f);
            transform.localScale = startScale + endScale * value;
            yield return null;
        }

    }

    /// <summary>
    /// A tokenId with no matching tile clears the selection instead of keeping the old one.
    /// </summary>
    void SelectEpicPlot(string tokenId)
    {
        UltimateTile ultTile = GetTileFromTokenIconString(tokenId);

        if (ultTile == null)
        {
            Debug.LogWarning("Warning: Cannot get ult tile from " + tokenId);
            SelectableController.Instance.Deselect();
            return;
        }

        SelectableController.Instance.SelectObject(ultTile);
    }

    #endregion



    #region PrefabMatching

    /// <summary>
    /// Replaces only the first child of the icon base. _tokenId is updated even when no prefab
    /// matches, which leaves the old icon destroyed and nothing in its place.
    /// </summary>
    void UpdateTokenIcon(string tokenId)
    {
        if (_tokenIconBase.childCount > 0)
        {
            Destroy(_tokenIconBase.GetChild(0).gameObject);
        }

        _tokenId = tokenId;

        //get icon from the ultimate tiles
        GameObject iconInstance = GetTokenIconFromString(tokenId);

        if (iconInstance == null)
        {
            Debug.LogWarning("Warning: Unable to get icon from tokenID " + tokenId);
            return;
        }

        // Set recursively, because changing a GameObject's layer does not change its children's
        // layers.
        SetLayer(iconInstance, this.gameObject.layer);

        iconInstance.transform.SetParent(_tokenIconBase, false);
        iconInstance.transform.localPosition = Vector3.zero;

        UltimateIconOffsets offsets = iconInstance.GetComponent<UltimateIconOffsets>();

        // Optional per-icon offsets override both the zero position and the prefab's own scale.
        if (offsets != null)
        {
            iconInstance.transform.localPosition = offsets.PositionOffset;
            iconInstance.transform.localScale = offsets.ScaleOffset;
        }

    }

    void SetLayer(GameObject obj, int layer)
    {
        obj.gameObject.layer = layer;

        for (int i=0; i < obj.transform.childCount; i++)
        {
            SetLayer(obj.transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Instantiates a new copy on each call, which the caller then parents. Returns null when no
    /// tile's icon prefab is named id.
    /// </summary>
    GameObject GetTokenIconFromString(string id)
    {
        GameObject icon = null;

        for (int i = 0; i < _ultTileList.Count; i++)
        {
            if (_ultTileList[i].UltimateInfo.IconPrefab.name == id)
            {
                icon = Instantiate(_ultTileList[i].UltimateInfo.IconPrefab);
                break;
            }
        }

        return icon;
    }

    UltimateTile GetTileFromTokenIconString(string id)
    {
        UltimateTile ultTile = null;

        for (int i = 0; i < _ultTileList.Count; i++)
        {
            if (_ultTileList[i].UltimateInfo.IconPrefab.name == id)
            {
                ultTile = _ultTileList[i];
                break;
            }
        }

        return ultTile;
    }

    #endregion
}
