/*
 * On click, asks the view bus to go back panelsToGoBack panels, one by default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoBackPanelsOnClick : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private int panelsToGoBack = 1;

	public void OnPointerClick(PointerEventData eventData)
	{
		HZViewEventBus.Instance.OnGoBackPanels.Publish(panelsToGoBack);
	}
}
