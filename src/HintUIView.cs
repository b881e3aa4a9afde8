/*
 * Keeps one HintUI per anchor GameObject and drives it from view-bus events. Each hint is cloned
 * from a prefab under this view the first time a request names its anchor. Requests are sent by
 * type to a handler that picks a sprite, or a fruit mesh and material for the mood, and sets the
 * hint's timeout and count text. Show, hide, burst and count-reset events only act on anchors that
 * already have a hint. LateUpdate moves hints between an active and a deactive list as the
 * camera's past-center test for their anchors changes. While the HUD is in hide-and-seek mode, it
 * hides and parks the active hints.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintUIView : ViewBehaviour
{
    [SerializeField]
    private HintUI      _hintUIPrefab;

    [SerializeField]
    private Sprite      _gooSprite;

    [SerializeField]
    private Sprite      _hideSeekSprite;

    [SerializeField]
    private Sprite      _gemSprite;

    [SerializeField]
    private Sprite      _petSprite;

    [SerializeField]
    private Sprite      _dressupSprite;

    [SerializeField]
    private Sprite      _speechSprite;

    /// <summary>
    /// Used for HUNTSTART requests; HIDESEEK requests use _hideSeekSprite instead.
    /// </summary>
    [SerializeField]
    private Sprite      _huntStart;

    [SerializeField]
    private Sprite      _thankyouSprite;

    [SerializeField]
    private Sprite      _helpSprite;

    /// <summary>
    /// Passed to each new HintUI's Init together with its flip flag.
    /// </summary>
    [SerializeField]
    private RectTransform _canvasRect;

    /// <summary>
    /// Supplies the fruit model whose MeshFilter shared mesh is shown for FRUIT hints.
    /// </summary>
    [SerializeField]
    private Decorations _decorationMap;

    /// <summary>
    /// Looked up with the request's mood and the fixed argument 1 to get the material for FRUIT
    /// hints.
    /// </summary>
    [SerializeField]
    private MoodMaterialMap _fruitMaterialMap;


    /// <summary>
    /// Maps an anchor's GameObject to its hint. GetHintUI adds entries and this class never removes
    /// them, so later requests on the same anchor reuse one hint. Init replaces any serialized
    /// value with an empty dictionary.
    /// </summary>
    [SerializeField]
    private Dictionary<GameObject, HintUI> _hintUIs;

    /// <summary>
    /// Each hint made by GetHintUI starts in _activeHints, and LateUpdate moves it between the two
    /// lists.
    /// </summary>
    private List<HintUI> _activeHints;
    private List<HintUI> _deactiveHints;

    /// <summary>
    /// False while the HUD is in hide-and-seek mode. This lets LateUpdate hide the hints once on
    /// entering that mode and skip the camera checks until it leaves.
    /// </summary>
    private bool _active;

    protected override void Init()
    {
        // The dictionary and lists are created before the subscriptions below, because every
        // handler reads them.
        _hintUIs = new Dictionary<GameObject, HintUI>();

        _activeHints = new List<HintUI>();
        _deactiveHints = new List<HintUI>();

        // View
        _viewBus.OnShowHintUI.Subscribe(OnShowHint);
        _viewBus.OnHideHintUI.Subscribe(OnHideHint);

        _viewBus.OnSmallBurstOnHintUI.Subscribe(OnSmallBurst);
        _viewBus.OnLargeBurstOnHintUI.Subscribe(OnLargeBurst);

        _viewBus.OnDoubleHintRequest.Subscribe(OnDoubleHintRequest);
        _viewBus.OnSingleHintRequest.Subscribe(OnSingleHintRequest);
        _viewBus.OnChickenPlantRequestComplete.Subscribe(OnChickenPlantRequestComplete);

        _active = true;
    }

    // Update is called once per frame
    void LateUpdate ()
    {
        // LateUpdate can run before Init has created the lists; nothing is done until then.
        if (_activeHints == null)
            return;

        // Three cases follow. Entering hide-and-seek hides and parks the active hints, then stops.
        // Leaving it re-arms and falls through to the camera checks on the same frame. Staying in
        // it does nothing.
        if (_active && HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.HideSeek)
        {
            _active = false;

            // Hide all
            for(int i = 0; i < _activeHints.Count; i++)
            {
                var hint = _activeHints[i];
                hint.EnableView(false);
                _activeHints.Remove(hint);
                _deactiveHints.Add(hint);
                // Remove shifts later items left, so i is stepped back to read the next hint at
                // the same index until _activeHints is empty.
                i--;
            }

            return;
        }
        else if (!_active && HeadsUpDisplay.Instance.CurrentMode != HeadsUpDisplay.Mode.HideSeek)
        {
            // Hints parked on entering the mode stay in _deactiveHints. The check below re-enables
            // those whose anchors are not past center.
            _active = true;
        }
        else if (!_active)
        {
            return;
        }

        if (_activeHints.Count > 0)
        {
            // Check active hints to see if they have camera pos past center, hide them
            for (int i = 0; i < _activeHints.Count; i++)
            {
                // The test uses the anchor's world position, not the hint's own transform.
                if (CameraManager.Instance.IsPastCenter(_activeHints[i].Anchor.position))
                {
                    var hint = _activeHints[i];
                    hint.EnableView(false);

                    _activeHints.Remove(hint);
                    _deactiveHints.Add(hint);
                }
            }
        }

        if (_deactiveHints.Count > 0)
        {
            // Check deactive hints to see if they have camera pos NOT past center, show them
            for(int i = 0; i < _deactiveHints.Count; i++)
            {
                if (!CameraManager.Instance.IsPastCenter(_deactiveHints[i].Anchor.position))
                {
                    var hint = _deactiveHints[i];
                    hint.EnableView(true);

                    _deactiveHints.Remove(hint);
                    _activeHints.Add(hint);
                }
            }
        }
    }

    /// <summary>
    /// This and the handlers below only touch hints already made by a request. An anchor with no
    /// hint is ignored rather than given one.
    /// </summary>
    void OnShowHint(Transform anchor)
    {
        if (_hintUIs.ContainsKey(anchor.gameObject))
            _hintUIs[anchor.gameObject].Show();
    }

    void OnHideHint(Transform anchor)
    {
        if (_hintUIs.ContainsKey(anchor.gameObject))
            _hintUIs[anchor.gameObject].Hide();
    }

    void OnSmallBurst(Transform anchor)
    {
        if (_hintUIs.ContainsKey(anchor.gameObject))
            _hintUIs[anchor.gameObject].SmallBurst();
    }

    void OnLargeBurst(Transform anchor)
    {
        if (_hintUIs.ContainsKey(anchor.gameObject))
            _hintUIs[anchor.gameObject].LargeBurst();
    }

    /// <summary>
    /// Each half is shown only when its Amount is positive. The first half's hint is created
    /// flipped and the second's unflipped. Flip matters only when GetHintUI creates a hint; an
    /// existing hint keeps its earlier setting.
    /// </summary>
    void OnDoubleHintRequest(DoubleHintRequest request)
    {
        if (request.Request1.Amount > 0)
            SingleHintRequest(request.Request1, true);
        if (request.Request2.Amount > 0)
            SingleHintRequest(request.Request2);
    }

    void OnSingleHintRequest(SingleHintRequest request)
    {
        SingleHintRequest(request);
    }

    void OnChickenPlantRequestComplete(Transform anchor)
    {
        // A count of 0 is pushed to the anchor's hint.
        if (_hintUIs.ContainsKey(anchor.gameObject))
            _hintUIs[anchor.gameObject].UpdateRequestCount(0);
    }

    /// <summary>
    /// Dispatches on the request type; a type with no case is ignored. HELP never passes flip on.
    /// </summary>
    private void SingleHintRequest(SingleHintRequest request, bool flip = false)
    {
        switch (request.Type)
        {
            case (HintUILogic.HintType.FRUIT) :
                HandleSingleHintRequestFruit(request, flip);
                break;
            case (HintUILogic.HintType.HIDESEEK):
                HandleSingleHintRequestHideSeek(request, flip);
                break;
            case (HintUILogic.HintType.GOOP):
                HandleSingleHintRequestGoo(request, flip);
                break;
            case (HintUILogic.HintType.GEM):
                HandleSingleHintRequestGem(request, flip);
                break;
            case (HintUILogic.HintType.AUDIO):
                HandleSingleHintRequestAudio(request, flip);
                break;
            case (HintUILogic.HintType.DRESSUP):
                HandleSingleHintRequestDressup(request, flip);
                break;
            case (HintUILogic.HintType.PET):
                HandleSingleHintRequestPet(request, flip);
                break;
            case (HintUILogic.HintType.HUNTSTART):
                HandleSingleHintRequestHideSeekStart(request, flip);
                break;
            case (HintUILogic.HintType.HELP):
                HandleSingleHintRequestHelp(request);
                break;
        }
    }

    private void HandleSingleHintRequestFruit(SingleHintRequest request, bool flip)
    {
        Mesh mesh;
        Material material;

        // The mood check runs before GetHintUI. A mood with no mesh or material logs a warning and
        // creates no hint for the anchor.
        if (!GetMeshAndMaterialFromMood(request.Mood, out mesh, out material))
        {
            Debug.LogWarning("Warning: Unable to get mesh and material for mood " + request.Mood.ToString());
            return;
        }

        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;

        // Count text appears only when ShowText is set; an Amount of 3 gives "x3".
        var text = string.Empty;
        if (request.ShowText)
            text = "x" + request.Amount.ToString();

        hint.ShowIcon(request.Anchor, mesh, material, request.Mood, text);
    }

    private void HandleSingleHintRequestHideSeek(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        // Sprite hints other than gem and goo are tinted with MoodColors' colour for the request's
        // mood.
        hint.ShowSprite(request.Anchor, _hideSeekSprite, MoodColors.GetColor(request.Mood), string.Empty);
    }

    private void HandleSingleHintRequestHideSeekStart(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        hint.ShowSprite(request.Anchor, _huntStart, MoodColors.GetColor(request.Mood), string.Empty);
    }

    private void HandleSingleHintRequestDressup(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        hint.ShowSprite(request.Anchor, _dressupSprite, MoodColors.GetColor(request.Mood), string.Empty);
    }

    private void HandleSingleHintRequestPet(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        hint.ShowSprite(request.Anchor, _petSprite, MoodColors.GetColor(request.Mood), string.Empty);
    }

    private void HandleSingleHintRequestHelp(SingleHintRequest request)
    {
        // Help hints are always created unflipped.
        var hint = GetHintUI(request.Anchor, false);
        hint.Timeout = request.Timeout;
        hint.ShowSprite(request.Anchor, _helpSprite, MoodColors.GetColor(request.Mood), string.Empty);
    }

    private void HandleSingleHintRequestAudio(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        hint.ShowSprite(request.Anchor, _speechSprite, MoodColors.GetColor(request.Mood), string.Empty);
    }

    private void HandleSingleHintRequestGem(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        // Gem hints always show the count, untinted; an Amount of 5 gives "x5".
        var text = "x" + request.Amount.ToString();
        hint.ShowSprite(request.Anchor, _gemSprite, Color.white, text);
    }

    private void HandleSingleHintRequestGoo(SingleHintRequest request, bool flip)
    {
        var hint = GetHintUI(request.Anchor, flip);
        hint.Timeout = request.Timeout;
        // Goo hints use a white tint and no text, ignoring mood and amount.
        hint.ShowSprite(request.Anchor, _gooSprite, Color.white, string.Empty);
    }


    /// <summary>
    /// Returns the anchor's existing hint, or creates one and registers it under the anchor's
    /// GameObject. A new hint also goes into _activeHints, so LateUpdate starts checking its anchor
    /// against the camera. The flip argument is used only on creation.
    /// </summary>
    private HintUI GetHintUI(Transform anchor, bool flip = false)
    {
        if (_hintUIs.ContainsKey(anchor.gameObject))
        {
            return _hintUIs[anchor.gameObject];
        }
        else
        {
            HintUI hui = CreateHint(flip);
            _hintUIs.Add(anchor.gameObject, hui);
            _activeHints.Add(hui);
            return hui;
        }
    }

    private HintUI CreateHint(bool flip)
    {
        // Init receives the canvas rect before reparenting. SetParent with false keeps the clone's
        // local position, rotation and scale relative to this view.
        var hui = Object.Instantiate(_hintUIPrefab);
        hui.Init(_canvasRect, flip);
        hui.transform.SetParent(this.transform, false);
        return hui;
    }

    /// <summary>
    /// Returns false if the material map has no entry for the mood or the model has no shared mesh.
    /// The out mesh is assigned before the material check, but callers return on false without
    /// using either value.
    /// </summary>
    bool GetMeshAndMaterialFromMood(Mood mood, out Mesh mesh, out Material material)
    {
        mesh = _decorationMap.GetFruitmodel(mood).GetComponent<MeshFilter>().sharedMesh;

        if (!_fruitMaterialMap.TryGetMaterial(mood, 1, out material))
            return false;

        if (mesh == null)
            return false;

        return true;
    }
}
