/*
 * Shows the current screen width and height in two text labels, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenDimensions : MonoBehaviour {

	public Text ScreenWidthText;
	public Text ScreenHeightText;

	public void Update() {
		ScreenWidthText.text = "SCREEN WIDTH: " + Screen.width;
		ScreenHeightText.text = "SCREEN HEIGHT: " + Screen.height;
	}
}
