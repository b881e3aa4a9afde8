/*
 * Averages the frame rate over each interval and writes it into the required Text, optionally with
 * the mean frame time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FramesPerSecond : MonoBehaviour {
	public float  interval = 1.0f;
	public bool   showMilliseconds = true;

	private float _time;
	private int   _frames = 0;

	void Start() {
		Application.targetFrameRate = -1;
	}

	void Update() {
		_time += Time.deltaTime;
		++_frames;

		// For example, 60 frames in 1.02 s shows "59fps 17ms", and then both counters restart.
		if (_time > interval) {
			var fps = _frames / _time;

			var text = GetComponent<Text>();

			text.text = Mathf.RoundToInt(fps).ToString();
			if (showMilliseconds) {
				var ms = _time / _frames * 1000;
				text.text += "fps " + Mathf.RoundToInt(ms).ToString() + "ms";
			}

			_time = 0.0f;
			_frames = 0;
		}
	}
}
