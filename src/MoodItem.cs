/*
 * Shows one entry of a mood's item list: a coloured dot, a selection backing and a collected icon.
 * When clicked, it publishes its index on the view bus. Init must run before Update, because the
 * MixyMarvellous dot's hue bender is created there and then advanced every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MoodItem : MonoBehaviour
{
	public Image Dot;
	public Image SelectedBacking;
	public Image CollectedIcon;
	public SnappyButton button;

	public LayoutElement layout;
	
	public GameObject Container;

	private HZViewEventBus _viewBus;

	private Color _fillColor;

	private int _index;

	private bool _pressed;

	private bool _selected;

	private bool _collected;

	private bool _isMixy;
	private HueBender mixyHueBender;

	public void Init(int index, HZViewEventBus viewBus, Color fillcolor, bool isMixy = false)
	{
		_index = index;

		_viewBus = viewBus;

		_isMixy = isMixy;

		Dot.color = fillcolor;
		
		if (_isMixy) {
			mixyHueBender = new HueBender(fillcolor, 0.005f);
		}

		Container.transform.localScale = new Vector3(0f, 0f, 1f);
		// Staggers the pop-in: item 4 waits 0.2 seconds, then scales from zero to full size over
		// 0.35 seconds with an overshoot.
		float delay = 0.05f * index;
		AnimateScale scaleIn = Container.AddComponent<AnimateScale>();
		scaleIn.delay = delay;
		scaleIn.time = 0.35f;
		scaleIn.easeMode = EaseMode.Out;
		scaleIn.easeType = EaseType.OverAndBack;
		scaleIn.start = new Vector3(0f, 0f, 1f);
		scaleIn.end = new Vector3(1f, 1f, 1f);
		scaleIn.initializeToStart = true;
		scaleIn.playOnEnable = true;
	}

	public void Update() {
		if (_isMixy) {
			Dot.color = mixyHueBender.Update();
		}
	}

	public void OnClick(string id)
	{
		_viewBus.OnMoodItemSelection.Publish(_index);
	}

	public int Index
	{
		get
		{
			return _index;
		}
	}

	public bool Selected
	{
		get
		{
			return _selected;
		}
		// Setting Selected always updates the backing, even when the value is unchanged, unlike
		// Collected.
		set
		{
			_selected = value;
			SelectedBacking.gameObject.SetActive(_selected);
		}
	}

	public bool Collected
	{
		get
		{
			return _collected;
		}

		set
		{
			if (_collected == value)
			{
				return;
			}

			_collected = value;

			CollectedIcon.gameObject.SetActive(_collected);
		}
	}
}
