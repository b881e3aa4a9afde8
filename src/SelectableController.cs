/*
 * Keeps the one current selection for the view layer. Focus events select a Selectable or clear
 * the selection, and camera movement or zooming out to FarAway also clears it. Other code reaches
 * it through the static Instance, which is set only when Init runs.
 */
using UnityEngine;

public class SelectableController : ViewBehaviour
{
    public static SelectableController Instance { get; private set; }

    private Selectable _selected;
    private Object _focused;

    protected override void Init()
    {
        _viewBus.OnDollyZoomLevelChangeBegin.Subscribe(OnZoomLevelChanging);
        // CanFocus accepts every object, so both focus events always reach OnFocus.
        _viewBus.OnFocusTile.ValidationFunction = CanFocus;
        _viewBus.OnFocusRalratec.ValidationFunction = CanFocus;
        _viewBus.OnFocusTile.Subscribe(OnFocus);
        _viewBus.OnFocusRalratec.Subscribe(OnFocus);
        _viewBus.OnCameraMoved.Subscribe(Deselect);
        Instance = this;
    }

    public void SelectObject(Selectable selectable)
    {
        // Selecting the object that is already selected does nothing, so OnSelectObject is not
        // published a second time.
        if (selectable != _selected)
        {
            if (_selected != null)
            {
                _selected.MarkAsNotSelected();
            }
            _selected = selectable;
            _selected.MarkAsSelected();
            _viewBus.OnSelectObject.PublishIfValid(_selected);
        }
    }

    private void OnFocus(Object focusedObject)
    {
        _focused = focusedObject;
        
        if (focusedObject is Selectable selectable)
        {
            SelectObject(selectable);
        }
        else
        {
            Deselect();
        }
    }
    
    private bool CanFocus(Object obj)
    {
        return true;
    }

    /// <summary>
    /// The zoomType argument is not read; the check uses the camera's current zoom instead.
    /// </summary>
    private void OnZoomLevelChanging(CameraZoomType zoomType)
    {
        // if going to far away deselect selected thing
        if (CameraDollyView.Instance.CameraZoom == CameraZoomType.FarAway)
        {
            Deselect();
        }
    }
    
    public void Deselect()
    {
        // OnDeselectObject is published only when something was actually selected, so calling this
        // with nothing selected has no effect.
        if (_selected != null)
        {
            _selected.MarkAsNotSelected();
            _selected = null;
            _viewBus.OnDeselectObject.Publish();
        }
    }

    public bool Is<T>()
    {
        if (_selected == null)
        {
            return false;
        }

        return _selected is T;
    }

    public T GetSelected<T>()
    {
        // Is<T> lets a caller check the type first. A T that the selection is not throws
        // InvalidCastException, and with nothing selected a reference-type T gives null.
        return (T) (object) _selected;
    }

}
