/*
 * Owns one LittleDreamerActor that orbits the origin on a sphere, and shows or hides it each frame
 * from the world model. It is hidden while any BigBads exist; otherwise it follows
 * HasLittleDreamer. A 0–1 visibility progress drives a fly-in height offset and a scale curve, and
 * the actor is deactivated once fully faded. A tap plays a particle burst and sound and slows
 * flight. After a delay it resets the timer, pushes the intro dialog and publishes the
 * disappearance. A loot box received while that tap is pending is opened automatically.
 */
using System.Collections;
using UnityEngine;

public class LittleDreamerView : ViewBehaviour
{
	[SerializeField]
	private LittleDreamerActor _littleDreamerPrefab;

	[SerializeField]
	[Range(7, 12)]
	private float _flightHeight;

	[SerializeField]
	private GameObject _tapEffectPrefab;
	/// <summary>
	/// Found among the tap effect's children in Init; played on a tap and stopped half a second
	/// later.
	/// </summary>
	ParticleSystem _pSystem;

	[SerializeField]
	private Panel _moodTuningPanel;



	private LittleDreamerActor _littleDreamerInstance;

	public LittleDreamerActor LittleDreamerInstance
	{
		get { return _littleDreamerInstance; }
	}


	/// <summary>
	/// Unit direction the actor heads for. _smoothTargetPosition turns toward it at a limited rate,
	/// so a new target bends the path instead of snapping it.
	/// </summary>
	private Vector3 _targetPosition;
	private Vector3 _smoothTargetPosition;

	/// <summary>
	/// Set in Init, so it refers to the most recently initialized view.
	/// </summary>
	public static LittleDreamerView Instance {get; private set; }

	/// <summary>
	/// 0 when fully hidden and 1 when fully shown. It moves by deltaTime / _flyHighDuration each
	/// frame, so with 3 seconds a full fade in takes 3 s.
	/// </summary>
	private float _visibilityProgress;
	private bool _visible;
	/// <summary>
	/// Set by a tap and cleared when the delayed transition ends or when a loot box arrives first.
	/// While set, further taps are ignored.
	/// </summary>
	private bool _firing;

	[SerializeField]
	[Range(0f, 20f)]
	private float _flyHighOffset = 20f;
	[SerializeField]
	[Range(1, 5f)]
	private float _flyHighDuration = 3f;

	[SerializeField]
	[Range(1f, 20f)]
	private float _baseFlightSpeed = 15f;

	[SerializeField]
	[Range(0.1f, 1f)]
	private float _slowDownModifier = 0.3f;

	/// <summary>
	/// Orbit speed in degrees per second. SlowDown sets it to base × modifier, which is 15 × 0.3 =
	/// 4.5 with the defaults.
	/// </summary>
	private float _flightSpeed = 15f;

	[SerializeField]
	private AnimationCurve _scaleCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);

	[SerializeField]
	[Range(0,5)]
	private float _littleDreamerLeaveDelay = 2f;

	[SerializeField]
	[Range(0, 5)]
	private float _moodPanelTransitionDelay = 2f;

	public bool Showing
	{
		get { return _visible; }
	}
	
	/// <summary>
	/// Handle of the looping voice started by ShowLittleDreamer, which HideLittleDreamer stops.
	/// </summary>
	string sfxID = string.Empty;

	protected override void Init()
	{
		Instance = this;

		_littleDreamerInstance = Instantiate(_littleDreamerPrefab);
		_littleDreamerInstance.transform.parent = transform;
		// The actor starts at a random point on the orbit sphere and is aimed at a separate random
		// direction.
		_littleDreamerInstance.transform.position = Random.onUnitSphere * _flightHeight;

		_targetPosition = Random.onUnitSphere;
		_smoothTargetPosition = _targetPosition;

		_eventBus.OnLittleDreamerTapped.Subscribe(OnTapped);
		_eventBus.OnLootBoxReceived.Subscribe(AutoOpenNextReceivedLootBox);


		// Copies the serialized base speed over the field's initial value.
		ResetSpeed();

		var tap = Instantiate(_tapEffectPrefab);
		tap.transform.SetParent(_littleDreamerInstance.transform, false);
		_pSystem = tap.GetComponentInChildren<ParticleSystem>();
	}

	void AutoOpenNextReceivedLootBox(LootBoxModel lootBox)
	{
		if (_firing)
		{
			_firing = false;
			_inputBus.OnOpenLootBox.Publish(lootBox);
			_viewBus.OnChangePanel.Publish("TreasureRecieved", false);
		}
	}

	public void ShowLittleDreamer()
	{
		// The onboarding timer step runs only with no BigBads, no third treasure yet, and the HUD
		// in Game mode.
		if (_worldModel.BigBads.Count == 0 && GameContext.Instance.WorldModel.HasThirdTreasure == false && HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.Game)
			OnboardingSendOffDialog.LittleDreamerTimer3();

		_eventBus.OnLittleDreamerAppeared.Publish();

		_visible = true;
		
		_littleDreamerInstance.gameObject.SetActive(true);
		_littleDreamerInstance.ToggleInput(true);

		sfxID = SFXManager.Instance.PlayLoop("LittleDreamerVoice", "LittleDreamer", _littleDreamerInstance.gameObject);
	}

	public void HideLittleDreamer()
	{
		if(sfxID != string.Empty)
		{
			SFXManager.Instance.StopLoop(sfxID);
		}

		_visible = false;
		_littleDreamerInstance.ToggleInput(false);
	}

	void Update()
	{
		// Update can run before the game context exists.
		if (GameContext.Instance == null)
			return;
		var shouldBeVisible = GameContext.Instance.WorldModel.BigBads.Count > 0 ? false : GameContext.Instance.WorldModel.HasLittleDreamer;

		// Show and Hide run only when visibility changes, so each runs once per transition.
		if (shouldBeVisible != _visible)
		{
			if (shouldBeVisible)
				ShowLittleDreamer();
			else
				HideLittleDreamer();
		}

		if (_littleDreamerInstance == null)
			return;

		// The actor is inactive after fading out, and movement resumes when ShowLittleDreamer
		// reactivates it.
		if (!_littleDreamerInstance.gameObject.activeSelf)
			return;

		// Within 15° of the target, a new one is chosen by tilting 25–50° about the prefab's right
		// axis, then up to ±60° about its forward axis.
		if (Vector3.Angle(_littleDreamerInstance.transform.position, _targetPosition) < 15f)
		{
			_targetPosition = Quaternion.AngleAxis(Random.Range(25f, 50f), _littleDreamerPrefab.transform.right) * _targetPosition;
			_targetPosition = Quaternion.AngleAxis(Random.Range(-60f, 60f), _littleDreamerPrefab.transform.forward) * _targetPosition;
		}

		// The smoothed direction turns at most deltaTime / 3 radians per frame, about one radian
		// every three seconds.
		_smoothTargetPosition = Vector3.RotateTowards(_smoothTargetPosition, _targetPosition, Time.deltaTime / 3f, 1f);

		UpdateVisibilityProgress();
		// Steps around the sphere at _flightSpeed degrees per second converted to radians; 15
		// gives about 0.26 rad/s. The radius is set again just below.
		var targetPosition = Vector3.RotateTowards(_littleDreamerInstance.transform.position, _smoothTargetPosition * _flightHeight, (Mathf.PI / 180f) * _flightSpeed * Time.deltaTime, (1f * Time.deltaTime));
		
		var heightOffset = Mathf.SmoothStep(_flyHighOffset, 0f, _visibilityProgress);
		// Radius = flight height + fly-in offset + a 0.25-unit sine bob. For example, a height of
		// 10 at full visibility bobs between 9.75 and 10.25.
		targetPosition = targetPosition.normalized * (_flightHeight + heightOffset + (0.25f * (Mathf.Sin(Time.time * 3f))));
		
		// Aims along the new direction at the current radius, with the outward normal as up. This
		// runs before the move so it uses the old position.
		_littleDreamerInstance.transform.LookAt(targetPosition.normalized * _littleDreamerInstance.transform.position.magnitude, _littleDreamerInstance.transform.position.normalized);
		
		_littleDreamerInstance.transform.position = targetPosition;
		
		var scaleTarget = _scaleCurve.Evaluate(_visibilityProgress);
		_littleDreamerInstance.transform.localScale = Vector3.one * scaleTarget;
	}

	private void UpdateVisibilityProgress()
	{
		if (_visible)
			_visibilityProgress += (Time.deltaTime / _flyHighDuration);
		else
			_visibilityProgress -= (Time.deltaTime / _flyHighDuration);

		_visibilityProgress = Mathf.Clamp01(_visibilityProgress);

		// The actor is switched off only once it is hidden and fully faded.
		if (!_visible && _visibilityProgress == 0f)
			_littleDreamerInstance.gameObject.SetActive(false);
	}

	private void OnTapped()
	{
		if (_firing)
			return;

		_firing = true;
		SlowDown();

		_pSystem.Play(true);

		WaitFor.Wait(0.5f, () => _pSystem.Stop(true));

		SFXManager.Instance.Play("LittleDreamerTap", "LittleDreamer");
		_littleDreamerInstance.Animator.SetTrigger("Tap");

		// The intro dialog and the timer reset wait for _littleDreamerLeaveDelay.
		StartCoroutine(DelayTransitionToMoodPanel(_littleDreamerLeaveDelay, _moodPanelTransitionDelay));
	}

	void SlowDown()
	{
		_flightSpeed = _baseFlightSpeed * _slowDownModifier;
	}

	void ResetSpeed()
	{
		_flightSpeed = _baseFlightSpeed;
	}

	IEnumerator DelayTransitionToMoodPanel(float delay, float changePanelDelay)
	{
		yield return new WaitForSeconds(delay);

		GameContext.Instance.WorldModel.ResetLittleDreamerTimer();
		ResetSpeed();
		DialogManager.PushDialog("LittleDreamerIntro");
		// The first visit after the onboarding brings the third treasure, of the mood confirmed on its
		// panel; later visits give theirs on a tap of the Little Dreamer, and a confirmed mood is the
		// day's mood tune.
		DialogManager.Current.Dialog.GetComponentInChildren<MoodConfirmButton>().SetGivesTreasure(!GameContext.Instance.WorldModel.HasThirdTreasure);
		
		_eventBus.OnLittleDreamerDisappeared.Publish();
		_eventBus.OnUpdateLittleDreamerTimer.Publish();

		// Clearing _firing last lets the next tap through. If a loot box arrived first, it was
		// already cleared there.
		_firing = false;
	}
}
