/*
 * Animates one mood button and reports its clicks and hovers through a shared event bus. Click
 * publishes the button's mood, plays the music track named after that mood and plays a click
 * sound. Hover publishes the mood as a button-down event. Bus events drive each button's
 * animation, and a stored state makes sure an animator trigger fires only when the state actually
 * changes.
 */
using UnityEngine;

public class MoodButtonHandler : MonoBehaviour {

    private enum MoodButtonState {
        Idle,
        Highlighted,
        Selected
    };

    /// <summary>
    /// Starts as Idle, the enum's first (default) value.
    /// </summary>
    MoodButtonState state;
    Animator _animator;
    Mood _mood;

    void Awake () {
        _animator = GetComponent<Animator>();
    }

    void OnEnable () {
        HZViewEventBus.Instance.OnMoodPanelMoodSelected.Subscribe(HandleSelection);
        HZViewEventBus.Instance.OnMoodPanelMoodHighlighted.Subscribe(HandleHighlighting);
        // Subscriptions are paired with OnDisable so disabled buttons stop reacting to bus events.
        HZViewEventBus.Instance.OnMoodPanelMoodUnselected.Subscribe(Deflate);
    }

    void OnDisable () {
        HZViewEventBus.Instance.OnMoodPanelMoodSelected.Unsubscribe(HandleSelection);
        HZViewEventBus.Instance.OnMoodPanelMoodHighlighted.Unsubscribe(HandleHighlighting);
        HZViewEventBus.Instance.OnMoodPanelMoodUnselected.Unsubscribe(Deflate);
    }

    /// <summary>
    /// Sets the mood that every later comparison and published event uses.
    /// </summary>
    public void SetMoodAndColor (Mood mood) {
        _mood = mood;
        GetComponent<UnityEngine.UI.Image>().color = MoodColors.GetColor(_mood);
    }

    public void Click () {
        HZViewEventBus.Instance.OnMoodPanelMoodButtonClicked.Publish(_mood);
        MusicManager.Instance.Play(_mood.ToString());
        SFXManager.Instance.Play("MoodButtonClicked", "UI/MoodSelection", 0f, null, true);
    }

    public void Hover () {
        HZViewEventBus.Instance.OnMoodPanelMoodButtonDown.Publish(_mood);
        SFXManager.Instance.Play("MoodButtonHover", "UI/MoodSelection", 0f, null, true);
    }

    /// <summary>
    /// Example: a Highlighted button whose mood differs from the selected one fires Release and
    /// becomes Idle. An Idle button fires nothing.
    /// </summary>
    void HandleSelection (Mood mood) {
        if(_mood == mood) {
            if (state != MoodButtonState.Selected) {
				_animator.SetTrigger("Select");
				state = MoodButtonState.Selected;
            }
        }
        else if (state != MoodButtonState.Idle) {
			_animator.SetTrigger("Release");
			state = MoodButtonState.Idle;
        }
    }

    void HandleHighlighting (Mood mood) {
        if(_mood == mood) {
            if (state != MoodButtonState.Highlighted) {
				_animator.SetTrigger("Highlight");
				state = MoodButtonState.Highlighted;
            }
        }
        else if (state != MoodButtonState.Idle) {
			_animator.SetTrigger("Release");
			state = MoodButtonState.Idle;
        }
    }

    /// <summary>
    /// Ignores which mood was unselected and releases every button that is not Idle.
    /// </summary>
    void Deflate () {
        if (state != MoodButtonState.Idle) {
			_animator.SetTrigger("Release");
			state = MoodButtonState.Idle;
        }
    }
}
