using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Posts a Fabric event each time the object is clicked.
/// </summary>
public class PlayAudioOnClick : MonoBehaviour, IPointerClickHandler
{
	public string _fabricEventId;

	public void OnPointerClick(PointerEventData eventData)
	{
		Fabric.EventManager.Instance.PostEvent(_fabricEventId);
	}
}
