/*
 * Keeps the contextual menu in step with selection and camera zoom: selecting, deselecting or a
 * change of dolly zoom level recomputes the menu type and publishes it on the view bus. A full
 * overview zoom wins over any selection; otherwise the kind of the selected object picks the menu.
 */
using UnityEngine;

public class ContextualMenuController : ViewBehaviour
{
	private Selectable _selectedObject;

	private CameraZoomType currentZoomType;

	protected override void Init()
	{
		_viewBus.OnDeselectObject.Subscribe(() => { SetSelectedObject(null); });
		_viewBus.OnSelectObject.Subscribe(SetSelectedObject);

		_viewBus.OnDollyZoomLevelChangeBegin.Subscribe(CameraChangeBegin);
		_viewBus.OnDollyZoomLevelChangeEnd.Subscribe(CameraChangeEnd);
	}

	private void SetSelectedObject(Selectable obj)
	{
		_selectedObject = obj;
		UpdateContext();
	}

	private void CameraChangeBegin(CameraZoomType zoomType)
	{
		// Begin and end share one stored zoom type, so a zoom change reported at both begin and
		// end updates the menu only once.
		if (zoomType != currentZoomType)
		{
			currentZoomType = zoomType;
			UpdateContext();
		}
	}

	private void CameraChangeEnd(CameraZoomType zoomType)
	{
		if (zoomType != currentZoomType)
		{
			currentZoomType = zoomType;
			UpdateContext();
		}
	}

	private void UpdateContext()
	{
		ContextualMenuType type = GetCurrentContext();
		_viewBus.OnSetContextualMenu.PublishIfValid(type);
	}

	private ContextualMenuType GetCurrentContext()
	{
		if (currentZoomType == CameraZoomType.FullOverview)
			return ContextualMenuType.Overview;

		return GetContextTypeFromSelectable(_selectedObject);
	}

	private static ContextualMenuType GetContextTypeFromSelectable(Selectable selectable)
	{
		if (selectable is TreeTile)
			return ContextualMenuType.Tree;

		if (selectable is RalratecActor)
			return ContextualMenuType.Ralratec;

		return ContextualMenuType.World;
	}
}
