using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class InputBlocker : MonoBehaviour {

	Image _image;

	// Use this for initialization
	void Awake () {
		_image = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		// Checked every frame so the image blocks raycasts only while a camera or dialog
		// transition runs.
		_image.raycastTarget = CameraManager.Instance.Transitioning || DialogManager.Transitioning;
	}
}
