/*
 * Owns one SpeechUI instance and shows the mood selection prompt at the center anchor whenever the
 * view is enabled or the mood panel is shown. It hides the prompt on disable and whenever the left
 * mouse button is held.
 */
using UnityEngine;

public class SpeechUIView : ViewBehaviour
{
    [SerializeField] private SpeechUI _speechUIPrefab;
    [SerializeField] private Transform _centerPositionAnchor;
    [SerializeField] private Transform _sidePositionAnchor;

    private SpeechUI _speechUI;

    private const string TEXT_ID_ASK_MOOD = "mood_selection_prompt";

    private string _currentTextKey;

    protected override void Init()
    {
        _viewBus.OnMoodPanelShown.Subscribe(ShowMoodSelectText);

        // Initialize Visual Elements
        _speechUI = Instantiate(_speechUIPrefab);
        _speechUI.transform.SetParent(transform, false);
    }

    private void Update()
    {
        // This is checked every frame, so a held press anywhere hides the prompt, not just a click
        // on it.
        if (Input.GetMouseButton(0))
        {
            _speechUI.Hide();
        }
    }

    private void OnEnable()
    {
        ShowMoodSelectText();
    }

    private void OnDisable()
    {
        // Can be null if Disable happens after View is torn down. don't need a full check, just hide if possible
        if (_speechUI != null)
        {
            _speechUI.Hide();
        }
    }

	private void ShowMoodSelectText(){

        // Returns early if this runs before Init has created the instance.
        if (_speechUI == null)
        {
            return;
        }

        _currentTextKey = TEXT_ID_ASK_MOOD;
        _speechUI.SetText(_currentTextKey);
        _speechUI.Show(_centerPositionAnchor, SpeechUI.ArrowAnchor.LEFT);
    }

}
