/*
 * Adds next and previous buttons that cycle the tree selection through the mood gardens. The HUD
 * opens only after a request: _show is set by the OnShowTreeSelect event or by the buttons. The
 * next mode change that asks to show consumes _show and records the selected tree's mood in
 * _current. The buttons compute the neighbouring mood from _current, deselect, and select that
 * mood's tree with _show set, so the HUD reopens for it.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class TreeSelectorHUD : HudElement
{
    [SerializeField] private Button _btnNext;
    [SerializeField] private Button _btnPrev;

    private Mood _current;
    /// <summary>
    /// A one-shot flag: the first OnModeChange that shows clears it, so a later mode change without
    /// a new request hides the HUD.
    /// </summary>
    private bool _show;

    protected override void Awake()
    {
        base.Awake();
        HZPureEventBus.Instance.OnShowTreeSelect.Subscribe(SetShow);

        // Falls back to the child buttons when either field is left unset in the inspector.
        if (_btnNext == null || _btnPrev == null)
            GetButtons();

        _btnNext.onClick.AddListener(NextTree);
        _btnPrev.onClick.AddListener(PrevTree);
    }

    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        if (_show && showing)
        {
            _show = false;

            // _current is written here. It stays Mood.Other when the selection is not a tree, and
            // in that case the HUD is hidden.
            if (!GetCurrentMood(out _current))
            {
                Debug.LogWarning("Warning: Current selected item is not a tree, cannot get current");
                return false;
            }

            return showing;
        }

        return false;
    }

    private void SetShow(bool value)
    {
        _show = value;
    }

    private void NextTree()
    {
        // Values of 9 or more wrap to FeistyFury, so the cycle depends on the numeric order of the
        // Mood enum.
        Mood next = (Mood)((int)_current + 1);
        if ((int)next >= 9)
        {
            next = Mood.FeistyFury;
        }
        // Deselect runs before the lookup, so if no tree is found the HUD is left with nothing
        // selected.
        SelectableController.Instance.Deselect();
        TreeTile nextTree = GetTreeFromMood(next);
        if(nextTree == null)
        {
            Debug.LogWarning("Warning: Unable to get tree tile from mood " + next.ToString());
            return;
        }
        // Set before SelectObject so that the mode change caused by the new selection shows the
        // HUD again.
        _show = true;
        SelectableController.Instance.SelectObject(nextTree);
    }

    private void PrevTree()
    {
        // Values below zero wrap to WackyShocks.
        Mood next = (Mood)((int)_current - 1);
        if ((int)next < 0)
        {
            next = Mood.WackyShocks;
        }
        SelectableController.Instance.Deselect();
        TreeTile nextTree = GetTreeFromMood(next);
        if (nextTree == null)
        {
            Debug.LogWarning("Warning: Unable to get tree tile from mood " + next.ToString());
            return;
        }
        _show = true;
        SelectableController.Instance.SelectObject(nextTree);
    }

    private TreeTile GetTreeFromMood(Mood mood)
    {
        MoodGardenModel mgm;
        // Returns null when the world has no garden for this mood.
        if (!GameContext.Instance.WorldModel.TryGetMoodGarden(mood, out mgm))
        {
            return null;
        }

        return mgm.GetTree();
    }

    private bool GetCurrentMood(out Mood mood)
    {
        mood = Mood.Other;
        if(SelectableController.Instance.Is<TreeTile>())
        {
            mood =  SelectableController.Instance.GetSelected<TreeTile>().Mood;
            return true;
		}

        return false;
    }

    private void GetButtons()
    {
        // Depends on hierarchy order: the first Button found becomes next and the second becomes
        // previous. Fewer than two buttons throws an exception.
        Button[] all = GetComponentsInChildren<Button>();
        _btnNext = all[0];
        _btnPrev = all[1];
    }
}
