/*
 * On click, moves the camera to the sky over _transitionTime seconds, two by default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoToSkyOnClick : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private float _transitionTime = 2.0f;

    public void OnPointerClick(PointerEventData eventData)
    {
        CameraManager.Instance.GoToSky(_transitionTime);
    }
}
