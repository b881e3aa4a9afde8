using UnityEngine;
using UnityEngine.EventSystems;

public class DeselectOnClick : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		// In HideSeek mode a click cancels the ralratec's hide-and-seek instead of clearing the
		// selection.
		if (HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.HideSeek)
		{
			// The Is check passed, so a null from GetSelected only means the cast failed.
			if (SelectableController.Instance.Is<RalratecActor>())
			{
				var ralratec = SelectableController.Instance.GetSelected<RalratecActor>();

				if (ralratec == null)
				{
					Debug.LogWarning("Warning: Selected object cannot be converted to ralratecActor");
					return;
				}

				ralratec.CancelHideAndSeek();
			}
		}
		else
		{
			SelectableController.Instance.Deselect();
		}
	}
}
