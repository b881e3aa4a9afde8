/*
 * Builds the unlock panel for a locked ultimate tile in a scroll content. It holds a token piece
 * counting the icon tokens still needed and a flower piece showing the required level. Setup reads
 * the selected tile, creates both pieces and keeps references to them; RemoveContent destroys
 * them. After a token is consumed, the next Setup for that token starts the count one higher and
 * marks it to animate, so on enable it pops and counts down by one. Remaining-token events update
 * the matching piece and hide the panel at zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A content piece that shows the level required to unlock an epic tree
/// </summary>
public class FlowerContent : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Text _bodyText;

    public void Setup(int level)
    {
        _bodyText.text = level.ToString();
    }
}

/// <summary>
/// A content piece that will represent an epic token required to unlock an epic tree
/// </summary>
public class TokenContent : MonoBehaviour
{
    [SerializeField] RectTransform _iconRectTransform;
    [SerializeField] UnityEngine.UI.Text _bodyText;

    [SerializeField] ParticleSystem _countdownBurst;

    /// <summary>
    /// The icon prefab name, used to match token events to this piece.
    /// </summary>
    private string _tokenID;
    private int _amount;

    /// <summary>
    /// Set by Animate and consumed by the next OnEnable, so the pop plays once, when the piece
    /// first becomes active.
    /// </summary>
    private bool _animate = false;

    void OnEnable()
    {
        if(_animate)
        {
            _animate = false;
            StartCoroutine(Pop());
        }
    }

    public string ID
    {
        get { return _tokenID; }
    }

    /// <summary>
    /// Reparents icon under the icon holder after destroying the holder's first existing child. A
    /// negative amount is shown as x0.
    /// </summary>
    public void Setup(GameObject icon, int amount, string id)
    {
        _tokenID = id;
        _amount = amount;
        if (_amount < 0)
        {
            _amount = 0;
        }

        if (_iconRectTransform.childCount > 0)
        {
            Destroy(_iconRectTransform.GetChild(0).gameObject);
        }

        icon.transform.SetParent(_iconRectTransform.transform, false);
        icon.transform.localPosition = Vector3.zero;

        _bodyText.text = "x" + _amount.ToString();

        // When the offsets component is present, both of its fields replace the position and
        // scale. A ScaleOffset left at its default zero vector therefore shrinks the icon to
        // nothing.
        UltimateIconOffsets iconOffsets = icon.GetComponent<UltimateIconOffsets>();
        if(iconOffsets != null)
        {
            icon.transform.localPosition = iconOffsets.PositionOffset;
            icon.transform.localScale = iconOffsets.ScaleOffset;
        }
    }

    public void RemainingTokens(int amount, bool animate = false)
    {
        if(animate)
        {
            SFXManager.Instance.Play("UltimateProgressNumber", "UI", 0.1f);
            // The text pops from 0.3 to full scale over 0.5 seconds after a 0.1 second delay,
            // matching the sound's delay.
            _bodyText.gameObject.AnimateScaleTo(new Vector3(1,1,1), 0.5f, EaseMode.Out, EaseType.OverAndBack, new Vector3(0.3f,0.3f,0.3f), 0.1f);
            _bodyText.gameObject.AnimateAlphaTo(1f, 0.01f, EaseMode.Out, EaseType.Exponential, 0f, 0.1f);
        }

        _amount = amount;

        if (_amount < 0)
        {
            _amount = 0;
        }

        _bodyText.text = "x" + _amount.ToString();
    }

    public void Animate()
    {
        _animate = true;
    }

    /// <summary>
    /// Waits 0.65 seconds, then plays the burst and lowers the shown count by one with animation.
    /// For example, a piece set up with 3 shows x3, then x2.
    /// </summary>
    IEnumerator Pop()
    {
        float time = 0;
        while (time < 0.65f)
        {
            time += Time.deltaTime;
            yield return null;
        }
        _countdownBurst.Play(true);
        SFXManager.Instance.Play("UltimateProgressItem", "UI");
        RemainingTokens(_amount - 1, true);
    }
}

public class UltimateIconOffsets : MonoBehaviour
{
    public Vector3 PositionOffset = default(Vector3);
    public Vector3 ScaleOffset = default(Vector3);
}

/// <summary>
/// A piece of ui that contain a scrollview and stores visual content data prefabs
/// that should be instanced and positioned in the scroll view
/// 
/// On setup, it reads the selected ultimate tile and generates the scroll view,
/// which shows how many epic tokens remain and the level required
/// </summary>
public class UltimateUIController : MonoBehaviour
{
    [SerializeField] TokenContent _tokenContentPrefab;
    [SerializeField] FlowerContent _flowerContentPrefab;
    [SerializeField] RectTransform _content;

    private WorldModel _world;
    private UltimateTile _selectedTile;
    private TokenContent _tokenContent;
    private FlowerContent _flowerContent;
    private string _collectedTokenid;
    private bool _setup = false;
    /// <summary>
    /// _tokenCollected and _collectedTokenid hold a pending collection until the next Setup for
    /// that token consumes it.
    /// </summary>
    private bool _tokenCollected = false;

    void Awake()
    {
        HZPureEventBus.Instance.OnEpicTokensRemaning.Subscribe(OnEpicTokenRemain);
        HZPureEventBus.Instance.OnEpicTokenConsumed.Subscribe(OnEpicTokenCollect);
    }

	void Start () {

	}

	void Update () {

	}

    public void Show(bool value)
    {
        _content.gameObject.SetActive(value);
        if(value == false)
        {
            // Workaround. Trying to dismiss the icon select content and view the ultimate unlock content
            ItemsTray.Instance.HandleMode(HeadsUpDisplay.Mode.None);
        }
        else
        {
            SFXManager.Instance.Play("Prompt", "UI");
        }
    }

    public void Setup()
    {
        if (_world == null)
        {
            _world = GameContext.Instance.WorldModel;
        }

        // The content stays hidden after Setup; Show(true) is needed to display it.
        _content.gameObject.SetActive(false);

        if(!SelectableController.Instance.Is<UltimateTile>())
        {
            Debug.LogWarning("Warning: The current selected tile is not an Ultimate");
            return;
        }

        _selectedTile = SelectableController.Instance.GetSelected<UltimateTile>();

        if(_selectedTile == null)
        {
            Debug.LogWarning("Warning: The selected Ultimate tile returned null");
            return;
        }


        if (_selectedTile.UltimateModel.IsUnlocked)
        {
            return;
        }
        Debug.Log("Ult Tile " + _selectedTile.name + " Remaining: " + _selectedTile.UltimateModel.TokensRemaining + " Collected: " + _selectedTile.UltimateModel.TokensCollected + " Required: " + _selectedTile.UltimateInfo.RequiredTokens);

        // With no icon prefab only the level piece is built, and _tokenContent keeps whatever it
        // held before.
        if(_selectedTile.UltimateInfo.IconPrefab == null)
        {
            // No token icon is set for this tile, so only the level piece is built.
        }
        else if(_tokenCollected && _selectedTile.UltimateInfo.IconPrefab.name == _collectedTokenid)
        {
            // Clearing the pending collection first means the count-down plays only once per
            // collected token. With RequiredTokens 5 and TokensCollected 3, the piece starts at
            // x3, one above the true 2, and the pop lowers it to x2.
            _tokenCollected = false;
            _collectedTokenid = null;
            // Use the amount the tile has collected + 1 as the amount remaining
            int amount = _selectedTile.UltimateInfo.RequiredTokens - _selectedTile.UltimateModel.TokensCollected + 1;

            _tokenContent = Instantiate<TokenContent>(_tokenContentPrefab);
            GameObject epicToken = Instantiate<GameObject>(_selectedTile.UltimateInfo.IconPrefab);
            // Moves the whole icon hierarchy onto this panel's layer.
            SetLayer(epicToken, gameObject.layer);
            _tokenContent.Setup(epicToken, amount, _selectedTile.UltimateInfo.IconPrefab.name);
            _tokenContent.transform.SetParent(_content, false);
            _tokenContent.Animate();
        }
        else
        {
            // The plain remaining count: for example, 5 required and 3 collected shows x2. A
            // negative result shows as x0.
            int amount = _selectedTile.UltimateInfo.RequiredTokens - _selectedTile.UltimateModel.TokensCollected;

            _tokenContent = Instantiate<TokenContent>(_tokenContentPrefab);
            GameObject epicToken = Instantiate<GameObject>(_selectedTile.UltimateInfo.IconPrefab);
            SetLayer(epicToken, gameObject.layer);
            _tokenContent.Setup(epicToken, amount, _selectedTile.UltimateInfo.IconPrefab.name);
            _tokenContent.transform.SetParent(_content, false);
        }

        // The level piece is always added after the token piece, so it follows it in the content.
        int level = _selectedTile.UltimateInfo.RequiredLevel;

        _flowerContent = Instantiate<FlowerContent>(_flowerContentPrefab);
        _flowerContent.Setup(level);
        _flowerContent.transform.SetParent(_content, false);
    }

    private void OnEpicTokenCollect(string id)
    {
        _collectedTokenid = id;
        _tokenCollected = true;
    }

    private void OnEpicTokenRemain(string id, int remaining)
    {
        // Ignores updates for other tokens, and updates that arrive when no token piece exists,
        // such as after RemoveContent.
        if(_tokenContent == null || _tokenContent.ID != id)
        {
            return;
        }

        // At zero the whole panel is hidden instead of showing x0. Other values are applied
        // without animation.
        if(remaining == 0)
        {
            _content.gameObject.SetActive(false);
            return;
        }

        _tokenContent.RemainingTokens(remaining);
    }

    /// <summary>
    /// Depth-first recursion: sets the layer on obj, then on every descendant.
    /// </summary>
    private void SetLayer(GameObject obj, int layer)
    {
        obj.gameObject.layer = layer;
        for (int j = 0; j < obj.transform.childCount; j++)
        {
            SetLayer(obj.transform.GetChild(j).gameObject, layer);
        }
    }

    public void RemoveContent()
    {
        if(_content.childCount == 0) // Nothing is instanced as a child
        {
            return;
        }

        // Destroy All Children
        for(int i = 0; i < _content.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every child is reached.
            Destroy(_content.GetChild(i).gameObject);
        }

        // Clearing the references stops OnEpicTokenRemain from updating a destroyed piece.
        _tokenContent = null;
        _flowerContent = null;
    }
}
