/*
 * A HUD button that switches the HeadsUpDisplay to its configured mode when released after a
 * press. It shows or hides itself through a SlidePanel and swaps backing and icon colours to mark
 * selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fabric;

public class NavigationItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private Image _backing;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private SlidePanel _slidePanel;
    [SerializeField]
    private Color _selectedColor;

    [SerializeField]
    private HeadsUpDisplay.Mode _targetMode;
    public HeadsUpDisplay.Mode TargetMode { get { return _targetMode; } }

    private int _index = 0;
    private bool _press;

    /// <summary>
    /// Pointer Down for NavigationItem
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        _press = true;
    }
    /// <summary>
    /// Pointer Up is called for NavigationItem x
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        // Acts only once a pointer down has been seen on this item.
        if (_press)
        {
            if (_targetMode == HeadsUpDisplay.Mode.HideSeek)
            {
                // For hide-and-seek the sound plays before the mode switch, and OnHideAndSeekStart
                // is published only after SetMode returns.
                SFXManager.Instance.Play("TreasureHuntEngaged", "TreasureHunt");
            }
            HeadsUpDisplay.Instance.SetMode(_targetMode);
            if (_targetMode == HeadsUpDisplay.Mode.HideSeek)
            {
                GameContext.Instance.EventBus.OnHideAndSeekStart.Publish();
            }
        }
    }

    /// <summary>
    /// Open the navigation item after the given delay.
    /// </summary>
    public void Open(float delay)
    {
        _slidePanel.Open(delay);
    }


    /// <summary>
    /// Hide the navigation item, animated or immediately.
    /// </summary>
    public void Close(bool animate = true)
    {
        if (animate)
        {
            _slidePanel.Close();
        }
        else
        {
            _slidePanel.ForceClose();
        }
    }

    /// <summary>
    /// Select and deselect the current navigation item
    /// </summary>
    public void SetSelected(bool value)
    {
        // Items without a backing image, and the hide-and-seek item, keep their colours unchanged.
        if (_backing == null)
        {
            return;
        }
        if (_targetMode == HeadsUpDisplay.Mode.HideSeek)
        {
            return;
        }
        // Selected items invert the scheme: white backing with a tinted icon, against a tinted
        // backing with a white icon when not selected.
        if (value)
        {
            _backing.color = Color.white;
            _icon.color = _selectedColor;
        }
        else
        {
            _backing.color = _selectedColor;
            _icon.color = Color.white;
        }
    }

    public void OnDisable()
    {
       
    }
}
