/*
 * Shows and hides this panel through the PanelTransitionAnimateOffset on the same object, and
 * keeps RectTransforms for mood tabs by index. Enter activates the object and plays the
 * in-animation. Exit plays the out-animation and deactivates the object when TransitionComplete
 * fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class CategoryMoodTabController : MonoBehaviour
{
    private PanelTransitionAnimateOffset _transition;

    private RectTransform[] _moodTabs;

    private void Awake()
    {
        // プレファブ化した時に、アサインされてくれないので自分で取得
        if (_transition == null)
        {
            _transition = GetComponent<PanelTransitionAnimateOffset>();
        }
    }

    // パネルの開始
    public void Enter()
    {
        Active(true);

        // プレファブ化した時に、アサインされてくれないので自分で取得
        if (_transition == null)
        {
            _transition = GetComponent<PanelTransitionAnimateOffset>();
        }

        // 動き開始
        _transition.PlayIn();

        // Drops a deactivate listener left by an earlier Exit, so that listener cannot hide the
        // panel after it re-enters.
        _transition.TransitionComplete.RemoveAllListeners();
    }

    // パネルの終了
    public void Exit()
    {
        _transition.PlayOut();
        _transition.TransitionComplete.RemoveAllListeners();

        // 全ての始動が終了してから処理を開始する
        _transition.TransitionComplete.AddListener(() =>
        {
            Active(false);
        });
    }

    public void SetMoodTab(int mood, RectTransform rectTrans)
    {
        if (_moodTabs == null)
            _moodTabs = new RectTransform[11];
        
        _moodTabs[mood] = rectTrans;
    }

    public RectTransform GetMoodTabRectTransfrom(int mood)
    {
        // Mood 10 always gives null, even when a tab was stored for it.
        if (_moodTabs == null || mood == 10)
            return null;

        return _moodTabs[mood];
    }

    private void Active(bool value)
    {
        gameObject.SetActive(value);
    }
}
